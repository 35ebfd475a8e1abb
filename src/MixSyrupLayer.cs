/*
 * Runs the syrup step: three small bowls, each holding one of the first three flavours from
 * GameDatas, are dragged onto the big bowl and poured in. Each pour stores its flavour in
 * GameDatas.m_flavorsIndex at the current pour position and uses the mask for that position. After
 * the third pour the cone appears. Hovering the cone drives the shared MixMananger, whose step
 * callback adds one syrup layer to the cone and whose finish moves to the next step.
 */
using UnityEngine;
using DG.Tweening;

/*
 制作糖浆层
 */
public class MixSyrupLayer : BaseLayer {
	public Material[] m_syrupBowlMask;
	public GameObject m_bigBowl;
	public GameObject[] m_bowls;
	public GameObject m_cone;

	/// <summary>
	/// Copy of the three flavours as they were on entry, indexed by bowl tag; it is needed because
	/// pours overwrite GameDatas.m_flavorsIndex.
	/// </summary>
	private int[] m_syrupIndexArray;
	private int m_addCount;

    // Use this for initialization
    protected override void Start () 
	{
        base.Start();
		foreach (var item in GameDatas.Instance.m_flavorsIndex) {
			Debug.Log ("========================="+item);			
		}
		m_syrupIndexArray = new int[3];
		for (int i = 0; i < 3; i++) {
			m_syrupIndexArray [i] = GameDatas.Instance.m_flavorsIndex [i];	

		}

		for (int i = 0; i < 3; i++)
		{
			// Syrup images are numbered from 1, so flavour index 0 loads syrup1.png.
			var bowl = m_bowls[i];
			//增加糖浆
			bowl.GetComponent<Container>().AddFood("icecream/syrup/syrup"+(m_syrupIndexArray[i]+1)+".png",null,false,0,new Vector2(-0.2f,0));
			bowl.GetComponent<CollisionSpriteTool>().DragActionTriggerEvent = OnDragActionTrigger; 
			// When a bowl returns to its place, its drag is enabled again.
			bowl.GetComponent<SpriteDrag> ().OnTweenBackAction += (drag) => {
				drag.GetComponent<SpriteDrag>().enabled = true;
			};
		}


		AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide,0.3f,1);
	}
	void Update()
	{

	}
    protected override void OnEnd()
    {
        AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_liquid_hit);
    }

	/// <summary>
	/// 显示蛋筒
	/// </summary>
	private void ShowCone()
	{
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide, 0);
		m_cone.SetActive(true);
		m_cone.GetComponent<Cone> ().UpdateCone ("icecream/cone1/cone"+GameDatas.Instance.m_cupIndex+"_1.png");
		m_cone.GetComponent<CollisionSpriteTool> ().m_onHoverCollisions = OnHoverCollisions;
		m_cone.GetComponent<SpriteDrag>().OnEndDragAction += OnDragEnd;

		MixMananger.Instance.Reset ();
		MixMananger.Instance.m_mixNumbs = 3;
		MixMananger.Instance.m_mixSpeed = 50;
		MixMananger.Instance.m_mixRotateSpeed= -1;
		MixMananger.Instance.onMixFinishEvent = delegate {
			Debug.Log ("========mix finished =======");
			AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_liquid_hit);
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.GoodJob(), 0);
			OnNextStep (1, -1);
		};
		MixMananger.Instance.onMixCallbackEvent = delegate(int step) {
			// Mix steps count from 1, so step 1 adds the flavour stored at position 0 as cone
			// layer 0.
			m_cone.GetComponent<Cone> ().AddSyrup (step-1, GameDatas.Instance.m_flavorsIndex[step-1], 2);
		};
	}
	private void OnDragActionTrigger(SpriteDrag go, CollisionSpriteTool tool)
	{
		var tag = go.GetComponent<BaseObject>().tag;

		if (PourIngredient.isPouring)
		{
			go.BackPosition();
			return;
		}
		go.GetComponent<SortLayerManager> ().SetSortLayer("Make");
		// The bowl's tag must be 0 to 2 because it indexes the copy. Pour order becomes flavour
		// order: pouring the tag-2 bowl first stores its flavour at position 0.
		GameDatas.Instance.m_flavorsIndex[m_addCount] = m_syrupIndexArray[tag];
		go.GetComponent<PourIngredient>().onPouring = delegate {
			AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_pouring_sauce,0);
			go.GetComponent<Container>().PourFood(true,2.5f);
			// m_addCount is read when onPouring fires, before onPourFinish increments it, so the
			// first pour uses mask 0.
			m_bigBowl.GetComponent<Container>().AddFood("icecream/syrup/syrup"+(m_syrupIndexArray[tag]+1)+".png",m_syrupBowlMask[m_addCount],true,2.5f,new Vector3(-0.2f,0));
		} ;
		go.GetComponent<PourIngredient>().onPourFinish = delegate {
			AudioManager.Instance.PlaySoundEffect(SoundConifgs.GoodJob(),0);
			m_addCount++;
			if(m_addCount == 3)
			{
				ShowCone();
			}
		};
		go.GetComponent<PourIngredient> ().DoPourIngredient ();
	}

	private void OnDragEnd(SpriteDrag go)
	{
		AudioManager.Instance.StopMusicByPath (SoundConifgs.Sound_liquid_hit);
	}
		
	private void OnHoverCollisions (Collider2D col)
	{
		AudioManager.Instance.PlayMusic (SoundConifgs.Sound_liquid_hit);
		// Here, hovering only plays the sound and advances the mix; no progress bar is updated.
		MixMananger.Instance.DoMix (false);
	}
}
