/*
 * Runs the cream-mixing step: the player drags milk, sugar and two eggs into the bowl, then butter
 * and salt, then picks one of two mixers and stirs. When a dragged item triggers its
 * CollisionSpriteTool, OnDragActionTrigger is called; it routes by the BaseObject tag to a pour or
 * crack animation whose finish callback increments m_addCount. At 4 that count reveals butter and
 * salt, and at 6 it reveals the mixer icons. Dropping an icon swaps in the real tool and
 * configures the shared MixMananger singleton and the progress bar. Hovering then advances the mix
 * until OnFinish runs once and moves to the next step.
 */
using UnityEngine;
using DG.Tweening;
/*搅拌奶油*/
public class MixCreamLayer : BaseLayer {
    public GameObject m_bowl;
    public GameObject m_milk;
    public GameObject m_sugar;
    public GameObject m_egg0,m_egg1;
    public GameObject m_butter;
    public GameObject m_salt;
    public GameObject m_mixToolElectric;
    public GameObject m_mixToolNormal;
    public GameObject m_mixToolElectricIcon;
    public GameObject m_mixToolNormalIcon;
    public GameObject m_mixTool;
    public GameObject m_mixCollider;
    public GameObject m_progress;
	//===原料标签===
	private enum IngredientTag
	{
		/// <summary>
		/// Values must match the integer tag on each object's BaseObject, since OnDragBegin and
		/// OnDragActionTrigger compare the tag against them by cast.
		/// </summary>
		eMilk = 0,
		eSugar=1,
		eEgg =2,
		eButter=3,
		eSalt=4,
		eFlavor=5,
		eFloorSpoon=6,
		eMixToolNormal=7,
		eMixTollElectric=8,
	}
	public Material bowlMat;
	/// <summary>
	/// Counts finished ingredients across both phases: milk, sugar and the two eggs bring it to 4,
	/// and butter and salt bring it to 6. The checks use ==, so each threshold fires only on that
	/// exact count.
	/// </summary>
	private int m_addCount;
	/// <summary>
	/// Guards OnFinish, which is called by both MixMananger's finish event and the progress bar's
	/// finish callback.
	/// </summary>
	private bool finished;
	// Use this for initialization
	protected override void Start () {
        base.Start();

        //注册原料拖动事件
        m_milk.GetComponent<CollisionSpriteTool>().DragActionTriggerEvent+=OnDragActionTrigger;
		m_sugar.GetComponent<CollisionSpriteTool>().DragActionTriggerEvent+=OnDragActionTrigger;
		m_egg0.GetComponent<CollisionSpriteTool>().DragActionTriggerEvent+=OnDragActionTrigger;
		m_egg1.GetComponent<CollisionSpriteTool>().DragActionTriggerEvent+=OnDragActionTrigger;

		//========拖动监听=======
		m_milk.GetComponent<SpriteDrag>().OnBeginDragAction+=OnDragBegin;
		m_sugar.GetComponent<SpriteDrag>().OnBeginDragAction+=OnDragBegin;
		m_egg0.GetComponent<SpriteDrag>().OnBeginDragAction+=OnDragBegin;
		m_egg1.GetComponent<SpriteDrag>().OnBeginDragAction+=OnDragBegin;
		//
		m_milk.GetComponent<SpriteDrag>().OnEndDragAction+=OnDragEnd;
		m_sugar.GetComponent<SpriteDrag>().OnEndDragAction+=OnDragEnd;
		m_egg0.GetComponent<SpriteDrag>().OnEndDragAction+=OnDragEnd;
		m_egg1.GetComponent<SpriteDrag>().OnEndDragAction+=OnDragEnd;

		//黄油 盐
		m_butter.GetComponent<CollisionSpriteTool>().DragActionTriggerEvent+=OnDragActionTrigger;
		m_salt.GetComponent<CollisionSpriteTool>().DragActionTriggerEvent+=OnDragActionTrigger;

		m_butter.GetComponent<SpriteDrag>().OnBeginDragAction+=OnDragBegin;
		m_salt.GetComponent<SpriteDrag>().OnBeginDragAction += OnDragBegin;

		m_butter.GetComponent<SpriteDrag>().OnEndDragAction+=OnDragEnd;
		m_salt.GetComponent<SpriteDrag>().OnEndDragAction+=OnDragEnd;

		//默认不能拖动
		m_mixToolNormalIcon.GetComponent<SpriteDrag>().enabled = false;
		m_mixToolElectricIcon.GetComponent<SpriteDrag>().enabled = false;
		m_mixToolNormalIcon.GetComponent<UIEffect>().OnShowEnd+=()=>
		{
			m_mixToolNormalIcon.GetComponent<SpriteDrag>().enabled = true;
		};
		m_mixToolElectricIcon.GetComponent<UIEffect>().OnShowEnd+=()=>
		{
			m_mixToolElectricIcon.GetComponent<SpriteDrag>().enabled = true;
		};

		//拖动筛选事件移到出现之后
		m_mixToolElectricIcon.GetComponent<CollisionSpriteTool>().DragActionTriggerEvent = OnDragActionTrigger;
		m_mixToolNormalIcon.GetComponent<CollisionSpriteTool>().DragActionTriggerEvent  = OnDragActionTrigger;
		//
		m_mixToolElectricIcon.GetComponent<SpriteDrag>().OnBeginDragAction +=OnDragBegin;
		m_mixToolNormalIcon.GetComponent<SpriteDrag>().OnBeginDragAction +=OnDragBegin;

		m_mixToolElectricIcon.GetComponent<SpriteDrag>().OnEndDragAction +=OnDragEnd;
		m_mixToolNormalIcon.GetComponent<SpriteDrag>().OnEndDragAction +=OnDragEnd;
	}

	void Update()
	{

	}

	protected override void OnStart()
	{
		AudioManager.Instance.PlaySoundEffect (SoundConifgs.Sound_tool_slide,0.3f,1);

		RewardManager rewardManager = gameObject.GetComponent<RewardManager> ();
		// Sets the unlock category the RewardManager checks; OnDragBegin later asks it whether a
		// mixer icon needs a reward first.
		rewardManager.m_lockContent = UnlockManager.UnlockContent.UnlockFood;

		// Resets the scene to its first phase: only milk, sugar and eggs stay visible, and the
		// bowl is emptied through PourFood(true,0).
		m_butter.SetActive(false);
		m_salt.SetActive(false);

		m_mixToolElectric.SetActive(false);
		m_mixToolNormal.SetActive(false);
		m_mixToolElectricIcon.SetActive(false);
		m_mixToolNormalIcon.SetActive(false);
		m_mixCollider.SetActive(false);
		m_progress.SetActive(false);

		//清空
		m_bowl.GetComponent<Container>().PourFood(true,0);
	}

	protected override void OnEnd()
	{
		AudioManager.Instance.StopMusicByPath (SoundConifgs.Sound_liquid_mix);
	}

	//拖动开始
	public void OnDragBegin(SpriteDrag go)
	{
		//buff 移到最上层
		go.GetComponent<SpriteRenderer>().sortingLayerName = "Tool";
		// An object with a Container also has its Container's sort layer set, so its contents move
		// layers along with the sprite.
		var container = go.GetComponent<Container> ();
		if (container != null) {
			container.SetSortLayer("Tool");
		}

		//判断是不是打蛋盆等放上去高度不同的
		var tag = go.GetComponent<BaseObject>().tag;
		// Only the mixer icons are checked with RewardManager.Requeset; when it returns true, the
		// icon snaps back and the drag goes no further.
		if (tag == (int)IngredientTag.eMixToolNormal || tag == (int)IngredientTag.eMixTollElectric)
		{
			var rewardManager = gameObject.GetComponent<RewardManager>();
			if (rewardManager!=null)
			{
				bool isRequeset = rewardManager.Requeset(go.gameObject, go.GetComponent<BaseObject>().tag);
				Debug.Log("======request==="+isRequeset);
				if (isRequeset)
				{
					go.GetComponent<SpriteDrag>().BackPosition();
					return;
				}
			}
		}
	}

	//拖动结束
	public void OnDragEnd(SpriteDrag go)
	{
		//还原
		var sequence = DOTween.Sequence()
		.AppendCallback(() => 
			{
				 // This callback runs only after PrependInterval delays the sequence by
				 // go.backDuring. The sprite therefore stays on the Tool layer while it moves
				 // back, and only then drops to Default.
				 go.GetComponent<SpriteRenderer>().sortingLayerName = "Default";

				var container = go.GetComponent<Container> ();
				if (container != null) {
					container.SetSortLayer("Default");
				}
			}
		)
		.PrependInterval(go.backDuring);

		// Also stops the mixing loop, so releasing a mixer mid-stir silences it.
		AudioManager.Instance.StopMusicByPath (SoundConifgs.Sound_liquid_mix);
	}

	//================拖动进入===================
	private void OnDragActionTrigger(SpriteDrag dragSprite,CollisionSpriteTool tool)
	{
		GameObject go = dragSprite.gameObject;
		//获得tag
		int tag = go.GetComponent<BaseObject>().tag;

		Debug.Log("==========tag=="+tag);
		// Only one pour or crack may run at a time. While either static flag is set, the new item
		// is sent back rather than queued.
		if (PourIngredient.isPouring || CrackEgg.isCracking)
		{
			dragSprite.BackPosition();
			return;
		}
		// During its animation the item sits on the Make layer, below the particles, which use
		// MakeFront.
		go.GetComponent<SpriteRenderer>().sortingLayerName = "Make";

		//判断是哪个原料
		var container = go.GetComponent<Container> ();
		if (container != null) {
			container.SetSortLayer("Make");
		}
		//牛奶
		if (tag == (int)IngredientTag.eMilk)
		{
			//清空
			go.GetComponent<Container>().Reset();
			// The milk particle is parented to the carton's parent rather than the carton. Each
			// time onPouring fires, it is moved to the pour trigger.
			var particle = Instantiate(Resources.Load("Prefab/PourMilk")) as GameObject;
			particle.transform.SetParent(go.transform.parent,false);
			particle.GetComponent<Particle2DSystem>().sortingLayerName = "MakeFront";
			go.GetComponent<PourIngredient>().onPouring = delegate {
				AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_pouring_juice,0);
				m_bowl.GetComponent<Container>().AddFood("Ingredient/inbowl/milk2.png",bowlMat,true,3);
				particle.transform.position = go.GetComponent<PourIngredient>().triggle.transform.position;
				particle.GetComponent<Particle2DSystem>().Play();
			} ;
			go.GetComponent<PourIngredient>().onPourFinish = delegate {
				particle.GetComponent<Particle2DSystem>().Stop(false);
				// Milk is one of the four first-phase items, and whichever of them finishes fourth
				// calls FinishAddIngredient(0).
				m_addCount++;
				if(m_addCount ==4)
				{
					FinishAddIngredient(0);
				}

                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_good, 0);
			};
			// Pouring starts only after the pouring texture has loaded onto the carton.
			StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,"Ingredient/milk1.png",go,()=>{

				//到位后开始倾倒
				PourIngredient pour = go.GetComponent<PourIngredient>();
				pour.DoPourIngredient();
			})
				);

		}
		else if (tag == (int)IngredientTag.eSugar)
		{
			//糖
			var particle = Instantiate(Resources.Load("Prefab/PourSugar")) as GameObject;
			// The sugar particle is a child of the bag and is rotated by minus rotateAngle, so its
			// net rotation cancels a tilt of rotateAngle.
			particle.transform.SetParent(go.transform,false);
			particle.GetComponent<Particle2DSystem>().sortingLayerName = "MakeFront";
			particle.transform.localRotation = Quaternion.Euler(new Vector3(0,0,-go.GetComponent<PourIngredient>().rotateAngle));

			go.GetComponent<PourIngredient>().onPouring = delegate {
				AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_pour_cereal,0);
				// The sugar layer in the bowl is shifted horizontally by the pour's
				// targetOffset.x.
				m_bowl.GetComponent<Container>().AddFood("Ingredient/inbowl/sugar1.png",bowlMat,true,3,new Vector2(go.GetComponent<PourIngredient>().targetOffset.x,0));
				particle.transform.position = go.GetComponent<PourIngredient>().triggle.transform.position;
				particle.GetComponent<Particle2DSystem>().Play();
			} ;
			go.GetComponent<PourIngredient>().onPourFinish = delegate {
				particle.GetComponent<Particle2DSystem>().Stop(false);
				m_addCount++;
				if(m_addCount ==4)
				{
					FinishAddIngredient(0);
				}
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_sweet, 0);
			};
			StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,"Ingredient/sugar.png",go,()=>{

				//到位后开始倾倒
				PourIngredient pour = go.GetComponent<PourIngredient>();
				pour.DoPourIngredient();
			}));
		}
		else if (tag == (int)IngredientTag.eEgg)
		{
			//鸡蛋
			StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,"Ingredient/egg.png",go,null));
			go.GetComponent<CrackEgg>().onCracking = delegate{
				AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_egg_break,0);
			};
			go.GetComponent<CrackEgg>().onCrackFinish = delegate{
				// Each egg adds one bowl layer when its crack finishes. The praise voice plays
				// only if that egg brings the count to 4.
				m_bowl.GetComponent<Container>().AddFood("Ingredient/inbowl/egg1.png",bowlMat,false,1,new Vector2(go.GetComponent<CrackEgg>().targetOffset.x,0));
				m_addCount++;
				if(m_addCount ==4)
				{
					FinishAddIngredient(0);
                    AudioManager.Instance.PlaySoundEffect(SoundConifgs.GoodJob(), 0);
				}
			};
			CrackEgg egg = go.GetComponent<CrackEgg>();
			egg.DoCrackEgg();
		}
		else if (tag == (int)IngredientTag.eButter)
		{
			//黄油
			go.GetComponent<PourIngredient>().onPouring = delegate{
				m_bowl.GetComponent<Container>().AddFood("Ingredient/inbowl/butter1.png",bowlMat,true,3);
			};
			go.GetComponent<PourIngredient>().onPourFinish = delegate{
				m_addCount++;
				// Butter and salt are the fifth and sixth finishes, and reaching 6 calls
				// FinishAddIngredient(2), which reveals the mixers.
				if(m_addCount ==6)
				{
					FinishAddIngredient(2);
				}
			};
			// container is this butter object's own Container; the null check above does not cover
			// this line, so butter must have one.
			container.PourFood(true,2.5f);
			PourIngredient pour = go.GetComponent<PourIngredient>();
			pour.DoPourIngredient();
		}
		else if (tag == (int)IngredientTag.eSalt)
		{
			//盐
			var particle = Instantiate(Resources.Load("Prefab/PourSugar")) as GameObject;
			particle.transform.SetParent(go.transform,false);
			particle.GetComponent<Particle2DSystem>().sortingLayerName = "MakeFront";
			particle.transform.localRotation = Quaternion.Euler(new Vector3(0,0,-go.GetComponent<PourIngredient>().rotateAngle));

			go.GetComponent<PourIngredient>().onPouring = delegate {
				m_bowl.GetComponent<Container>().AddFood("Ingredient/inbowl/salt1.png",bowlMat,true,3);
				particle.transform.position = go.GetComponent<PourIngredient>().triggle.transform.position;
				particle.GetComponent<Particle2DSystem>().Play();
				AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_salt_shaker,0);
			} ;
			go.GetComponent<PourIngredient>().onPourFinish = delegate {
				particle.GetComponent<Particle2DSystem>().Stop(false);
				m_addCount++;
				if(m_addCount ==6)
				{
					FinishAddIngredient(2);
				}
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_delicious, 0);
			};
			StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,"Ingredient/salt.png",go,()=>{

				//到位后开始倾倒
				PourIngredient pour = go.GetComponent<PourIngredient>();
				pour.DoPourIngredient();
			})	);

		}
		else if (tag == (int)IngredientTag.eMixTollElectric)
		{
			//出现动画
			m_mixToolNormalIcon.GetComponent<UIEffect>().disAppear();
			m_mixToolElectric.SetActive(true);
			m_mixTool = m_mixToolElectric;
			m_mixTool.transform.localPosition = go.transform.localPosition+new Vector3(1,1);
			go.SetActive(false);
			Destroy(go);
		}
		else if (tag == (int)IngredientTag.eMixToolNormal)
		{
			//出现动画
			m_mixToolElectricIcon.GetComponent<UIEffect>().disAppear();
			m_mixToolNormal.SetActive(true);
			m_mixTool = m_mixToolNormal;
			m_mixTool.transform.localPosition = go.transform.localPosition+new Vector3(1,1);
			go.SetActive(false);
			Destroy(go);
		}

		// Runs after either mixer branch, once m_mixTool has been set.
		if (tag == (int)IngredientTag.eMixToolNormal || tag == (int)IngredientTag.eMixTollElectric)
		{
			//注册搅拌事件
			var collision = m_mixTool.GetComponent<CollisionSpriteTool>();
			collision.m_onHoverCollisions += OnToolHoverCollision;
			collision.m_onHoverOutCollisions += OnToolHoverOutCollision;
			//结束拖动
			m_mixTool.GetComponent<SpriteDrag>().OnEndDragAction +=OnSpriteDragToolEnd;

			// MixMananger is a singleton that MixSyrupLayer also configures, so it is reset and
			// fully set up here, with the bowl's foodRoot as the mixture. m_mixNumbs times
			// m_mixSpeed (5 × 200 = 1000) is the total that OnToolHoverCollision divides by.
			MixMananger.Instance.Reset();
			MixMananger.Instance.m_mixture = m_bowl.GetComponent<Container>().foodRoot;
			MixMananger.Instance.m_mixStartIndex = 1;
			MixMananger.Instance.m_mixNumbs = 5;
			MixMananger.Instance.m_mixSpeed = 200;   
			MixMananger.Instance.m_mixRotateSpeed = 0;
			MixMananger.Instance.m_mixPath = "icecream/cream/batter/";
			MixMananger.Instance.m_material = bowlMat;
			MixMananger.Instance.onMixFinishEvent = delegate {
				Debug.Log("========mix finished =======");
				OnFinish();
			};
			// Step 2 of the mix plays a voice hint to keep stirring.
			MixMananger.Instance.onMixCallbackEvent = delegate(int step) {
				if (step == 2) {
					AudioManager.Instance.PlaySoundEffect (SoundConifgs.Vo_keep_stir_smooth, 0);	
				}
			};

			// The bar is set to Manual, so it moves only through UpdateManualPercent; reaching its
			// end also calls OnFinish.
			m_progress.GetComponent<Progress>().onProgressFinishCallback = delegate {
				Debug.Log("========mix finished =======");
				OnFinish();
			};
			m_progress.SetActive(true);
			m_progress.GetComponent<Progress>().Reset();
			m_progress.GetComponent<Progress>().m_type = Progress.ProgressType.Manual;
			m_progress.GetComponent<UIEffect>().show();
		}
	}

	/// <summary>
	/// 当工具悬停
	/// </summary>
	/// <param name="col">Col.</param>
	public void OnToolHoverCollision (Collider2D col)
	{
		// Each hover callback advances the mix and recomputes the percent. With 5 × 200 = 1000 as
		// the total, a mixCurrentCount of 250 shows 25.
		AudioManager.Instance.PlayMusic (SoundConifgs.Sound_liquid_mix);
		MixMananger.Instance.DoMix (true);
		float totalNumbs = MixMananger.Instance.m_mixNumbs * MixMananger.Instance.m_mixSpeed;
		m_progress.GetComponent<Progress> ().UpdateManualPercent (100f * MixMananger.Instance.mixCurrentCount / totalNumbs);
	}

	/// <summary>
	/// 当工具离开
	/// </summary>
	/// <param name="col">Col.</param>
	public void OnToolHoverOutCollision (Collider2D col)
	{
		 // Leaving the bowl only stops the sound, and mix progress is kept.
		 AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_liquid_mix);
	}

	/// <summary>
	/// 拖动停止
	/// </summary>
	/// <param name="drag">Drag.</param>
	public void OnSpriteDragToolEnd(SpriteDrag drag)
	{
		Debug.Log ("========OnSpriteDragToolEnd =======");
		AudioManager.Instance.StopMusicByPath (SoundConifgs.Sound_liquid_mix);

		//设置flag
		var go = drag.gameObject;
		var tag = go.GetComponent<BaseObject>().tag;
		//当松开 勺子时 
		if (tag == (int)IngredientTag.eMixTollElectric) {
		
			//停掉爱心动画
			 m_mixTool.GetComponent<Agitator> ().StopStickAnimation ();
		}
	}

	/// <summary>
	/// 完成添加食材
	/// </summary>
	private void FinishAddIngredient(int step)
	{
		Debug.Log ("============FinishAddIngredient=="+step);
		// Step 0 follows the first four items and reveals butter and salt; step 2 follows all six
		// and reveals the mixer choice.
		if (step == 0) {
			//黄油和盐出现
			m_butter.SetActive(true);
			m_salt.SetActive(true);
			m_butter.GetComponent<UIEffect>().show();
			m_salt.GetComponent<UIEffect>().show();
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide, 0);
		}else if (step == 1) {
		} else if (step == 2) {
			//显示小锅正确摆放位置
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide, 0);
			ShowMixTool();
		} else if (step == 3) {
		}
	}

	private void ShowMixTool()
	{
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_try_automatic_mixer, 0);
		// The collider and both icons appear together, but the icons become draggable only when
		// their show effect ends, as set up in Start.
		m_mixCollider.SetActive(true);
		m_mixToolElectricIcon.SetActive(true);
		m_mixToolNormalIcon.SetActive(true);
		m_mixCollider.GetComponent<UIEffect>().show();
		m_mixToolElectricIcon.GetComponent<UIEffect>().show();
		m_mixToolNormalIcon.GetComponent<UIEffect>().show();
	}

	//完成
	private void OnFinish()
	{
		// Both finish sources can fire, so this flag makes the body run only once.
		if (finished) {
			return;
		}
		//停掉声音
		AudioManager.Instance.StopMusicByPath (SoundConifgs.Sound_liquid_mix);

		finished = true;
		// Disabling the drag stops further stirring while the tool animates out.
		m_mixTool.GetComponent<SpriteDrag>().enabled = false;
		//离开动画
		m_mixTool.GetComponent<UIEffect>().disAppear();
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_ding, 0);
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_well_done, 0.2f);

		//进度条离开
		m_progress.GetComponent<UIEffect>().disAppear();
		//进下一步
		OnNextStep(1,-1);
	}
}
