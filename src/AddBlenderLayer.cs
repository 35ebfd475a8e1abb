/*
 * Runs the blender step. Once a blender is picked in the chooser, it builds a cup for that choice,
 * fills an ice mold and a fruit bowl from the shared game data, and lets the player drag each onto
 * the cup to pour it. Start wires the blender click to ShowBlender, which sets up both draggable
 * tools and aims their collision checks and pour targets at the new cup. OnDragActionTriggerEvent
 * runs when a tool is dropped on the cup and installs pour callbacks for that ingredient. Each
 * finished pour raises m_addCount, and reaching two moves the page on through FinishAddIngredient.
 */
using UnityEngine;
using DG.Tweening;
public class AddBlenderLayer : BaseLayer{

	public GameObject m_iceModel;
	public GameObject m_bowl;
	public GameObject m_bowlFruit;
	public GameObject m_chooseBlenderLayer;
	public GameObject m_cup;

	/// <summary>
	/// Shape index copied from game data in ShowBlender; with one added, it picks the mold and ice
	/// sprite files.
	/// </summary>
	private int m_modelIndex = 0;
	private int m_flavorIndex;
	private int m_cupIndex = 0;
	/// <summary>
	/// Counts finished pours of either ingredient; the step ends when it reaches two.
	/// </summary>
	private int m_addCount = 0;
	/// <summary>
	/// Set from the juice machine group in OnStart, and used in ShowBlender to choose the fruit
	/// prefab set and count.
	/// </summary>
	private int m_group = 0;
	/// <summary>
	/// Values match the BaseObject tag on each dragged tool: eIce is 0 and eFruit is 1, compared in
	/// OnDragActionTriggerEvent.
	/// </summary>
	private enum IngredientTag {
		eIce,
		eFruit
	}


	protected override void Start() {
		base.Start();
 		// The chosen blender's tag is stored as the blender index before ShowBlender runs, because
 		// ShowBlender reads it back as m_cupIndex.
 		m_chooseBlenderLayer.GetComponent<ChooseBlenderLayer>().onBlenderClick = (GameObject go)=> {
			int tag = go.GetComponent<BaseObject>().tag;
			GameDatas.Instance.m_blenderIndex = tag;
			ShowBlender();
		};
	}

	protected void Update () {
		
	}

	protected override void OnStart() {
		AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_try_mini_processor,0f);
		m_chooseBlenderLayer.SetActive(true);
		// ShowBlender reads m_group, which is set here when the chooser is shown.
		m_group = GameDatas.Instance.m_juiceMachineGroup; 
	}

	protected override void OnEnd() {
		
	}

	void ShowBlender() {
		m_modelIndex = GameDatas.Instance.m_shapeIndex; 
		m_flavorIndex = GameDatas.Instance.m_flavorIndex; 
		m_cupIndex = GameDatas.Instance.m_blenderIndex;

		m_bowl.SetActive(true);
		m_iceModel.SetActive(true);

		// Cup prefab name is BlenderCup plus the blender index, e.g. index 2 loads
		// Prefab/BlenderCup2. Dragging is switched off so the cup stays fixed as the pour target.
		m_cup = GameObject.Instantiate(Resources.Load("Prefab/BlenderCup" + m_cupIndex) as GameObject);
		m_cup.transform.SetParent(m_iceModel.transform.parent,false);
		m_cup.transform.localPosition = new Vector3(0,-0.8f,0);
		m_cup.GetComponent<SpriteDrag>().enabled = false;
		m_cup.GetComponent<BlenderCup>().OpenLid(true);

		Container ice = m_iceModel.GetComponent<Container>();
		// Shape index 0 gives mode1.png for the mold, and the loop adds ice1_1.png through
		// ice1_4.png as its four pieces.
		ice.AddBody("tool/module/mode" + (m_modelIndex + 1) + ".png");
		for( int i =0;i<4;i++) {
			Debug.Log("tool/module/ice"+(m_modelIndex+1)+"_"+(i+1)+".png");
			ice.AddFood("tool/module/ice"+(m_modelIndex+1)+"_"+(i+1)+".png",null,false,3f,Vector2.zero);
		}
		CollisionSpriteTool iceTool = m_iceModel.GetComponent<CollisionSpriteTool>();
		iceTool.collidersContainer = m_cup.transform;
		iceTool.updateContainer();
		iceTool.DragActionTriggerEvent = OnDragActionTriggerEvent;
		m_iceModel.GetComponent<SpriteDrag>().OnBeginDragAction += OnDragBegin;
		m_iceModel.GetComponent<SpriteDrag>().OnEndDragAction += OnDragEnd;
		PourIngredient iceIp = m_iceModel.GetComponent<PourIngredient>();
		iceIp.target = m_cup;

		Container bowl = m_bowl.GetComponent<Container>();
		// Fruit count is 18 by default, 12 for flavor 8, and 2 for flavor 2 in group 1.
		int count = 18;
		if(m_flavorIndex == 8) {
			count = 12;
		}
		if(m_group == 1 && m_flavorIndex == 2) {
			count = 2;
		}
		for(int i = 0; i < count; i++) {
			int indx = 0;
			string path = "Prefab/fruit";
			// Group 1 uses the 2fruit prefabs. Flavor 1 in group 1, or flavors 4 and 10 in group
			// 0, alternate variants _0 and _1; e.g. group 0, flavor 4 gives fruit5_0, fruit5_1,
			// fruit5_0… Every other case uses _0.
			if(m_group == 1) {
				path = "Prefab/2fruit";
				if(m_flavorIndex == 1) {
					indx = i%2;
				}
			} else if(m_group == 0){
				if(m_flavorIndex == 4 || m_flavorIndex == 10) {
					indx = i%2;
				}
			}
			Debug.Log(path+(m_flavorIndex+1)+"_"+indx);
			GameObject fruit = GameObject.Instantiate(Resources.Load(path + (m_flavorIndex + 1)+"_"+indx) as GameObject);
			fruit.transform.SetParent(m_bowlFruit.transform,false);
			fruit.transform.localPosition = new Vector3(0,0,10);
			fruit.GetComponent<SpriteRenderer>().sortingOrder = 5;
		}
		// Fruit is moved under the bowl's food root only after all pieces exist, so it travels
		// with the bowl while dragged.
		m_bowlFruit.transform.SetParent(bowl.foodRoot.transform,false);

		CollisionSpriteTool tool = m_bowl.GetComponent<CollisionSpriteTool>();
		tool.collidersContainer = m_cup.transform;
		tool.updateContainer();
		tool.DragActionTriggerEvent = OnDragActionTriggerEvent;
		m_bowl.GetComponent<SpriteDrag>().OnBeginDragAction += OnDragBegin;
		m_bowl.GetComponent<SpriteDrag>().OnEndDragAction += OnDragEnd;
		PourIngredient bowlIp = m_bowl.GetComponent<PourIngredient>();
		bowlIp.target = m_cup;
		AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide,0.5f);
	}

	/// <summary>
	/// Lifts the dragged tool and its container contents to the Tool sorting layer so they draw
	/// above the scene.
	/// </summary>
	void OnDragBegin(SpriteDrag go) {
		go.GetComponent<SpriteRenderer>().sortingLayerName = "Tool";
		Container container = go.GetComponent<Container>();
		if(container) {
			container.SetSortLayer("Tool");
		}
	}

	void OnDragEnd(SpriteDrag go) {
		Sequence seq = DOTween.Sequence();
		seq.AppendCallback(()=> {
			go.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
			Container container = go.GetComponent<Container>();
			if(container != null) {
				container.SetSortLayer("Default");
			}
		});
		// The interval is prepended, so the reset to Default waits for the tool's return time
		// backDuring.
		seq.PrependInterval(go.backDuring);
	}
	
	public void OnDragActionTriggerEvent(SpriteDrag go,CollisionSpriteTool tool) {
		PourIngredient pourIngredient = go.GetComponent<PourIngredient>();
		int tag = go.gameObject.GetComponent<BaseObject>().tag;
		Debug.Log("============add Ingredient "+tag);
		// Static flags shared with other pour and crack code; while either is busy the drop is
		// refused and the tool returns.
		if(PourIngredient.isPouring || CrackEgg.isCracking) {
			go.BackPosition();
			return;
		}
		go.GetComponent<SpriteRenderer>().sortingLayerName = "Make";
		Container container = go.GetComponent<Container>();
		if(container != null) {
			container.SetSortLayer("Make");
		}
		if(tag == (int)IngredientTag.eFruit) {
			// Callbacks are reassigned on every accepted drop, so each drop replaces any earlier
			// ones.
			pourIngredient.onPouring = ()=>{
				AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_pour_corn_kernal,0f);
				m_bowl.GetComponent<Container>().SetSortLayer("Default");
				foreach(Transform trans in m_bowlFruit.transform) {
					trans.GetComponent<SpriteRenderer>().sortingOrder = 2;
				}
				// Reparenting with world position kept leaves the fruit where it is but makes it
				// part of the cup; order 2 puts it below the bowl's earlier order 5.
				m_bowlFruit.transform.SetParent(m_cup.transform,true);
			};
			pourIngredient.onPourFinish = ()=>{
				AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_fabulous,0f);
				m_addCount++;
				if(m_addCount == 2) {
					FinishAddIngredient(0);
				}
				// Turning off the fruit collider after the pour ends its physical part in the
				// bowl.
				m_bowlFruit.GetComponent<PolygonCollider2D>().enabled = false;
			};
		} else if (tag == (int)IngredientTag.eIce) {
			pourIngredient.onPouring = ()=>{
				AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_ice_fall,0f);
				Container ice = m_iceModel.GetComponent<Container>();
				ice.PourFood(true,0.1f);
				ice.SetSortLayer("Default");
				// Four loose pieces in a 2×2 grid around the mold: i%2 gives x offsets -0.35 and
				// 0.65, i/2 gives y offsets 0.4 and 0.
				for(int i = 0; i < 4; i++) {
					GameObject icePiece = GameObject.Instantiate(Resources.Load("Prefab/ice")as GameObject);
					// The collider is added in the load callback because the sprite bounds are
					// only known once the texture is set; radius is 0.3 of the smaller side.
					StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,"tool/module/ice"+(m_modelIndex+1)+".png",icePiece,()=> {
						Vector2 size = icePiece.GetComponent<SpriteRenderer>().bounds.size;
						icePiece.AddComponent<CircleCollider2D>().radius = Mathf.Min(size.x,size.y)*0.3f;
					}));
					icePiece.transform.SetParent(m_cup.transform,false);
					icePiece.transform.position = m_iceModel.transform.position + new Vector3(-0.35f+(i%2),0.4f-(i/2)*0.4f,0f);
					icePiece.transform.localScale = Vector3.one*1.2f;
					icePiece.GetComponent<SpriteRenderer>().sortingOrder = 2;
					icePiece.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
				}
			};
			pourIngredient.onPourFinish = ()=>{
				AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_nice,0f);
				m_addCount++;
				if(m_addCount == 2) {
					FinishAddIngredient(0);
				}
				// Uses the container found in the outer method to put the mold back on the Tool
				// layer after its pour.
				go.GetComponent<SpriteRenderer>().sortingLayerName = "Tool";
				if(container) {
					container.SetSortLayer("Tool");
				}
			};
		}
		pourIngredient.DoPourIngredient();
	}
	
	/// <summary>
	/// Only step 0 does anything, calling OnNextStep(1); steps 1 to 3 and any other value do
	/// nothing.
	/// </summary>
	void FinishAddIngredient(int step) {
		Debug.Log("============FinishAddIngredient=="+step);
		switch(step) {
			case 0:
			OnNextStep(1);
			break;
			case 1:
			case 2:
			case 3:
			break;
		}
	}
}
