/*
 * Drives the flavoring step in rounds. OnStart refills the big batter bowl, and dropping it on the
 * small bowls pours batter. After four pours, ShowSmallBowl brings bowl m_finishCount forward with
 * its flavor bottle. Tilting the device or tapping the bottle pours the flavor, after which the
 * spoon and a progress bar appear, and hovering the spoon over the bowl advances MixMananger and
 * the bar. FinishMixFlavor counts a finished bowl and either starts the next round or, after four,
 * calls OnNextStep; m_addCount, m_finishCount and the finished flag carry progress between
 * callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class AddFlavorLayer : BaseLayer
{
	public GameObject m_flavorBottle;
	public GameObject[] m_bowls;
	public GameObject m_bigBowl;
	public GameObject m_spoon;
	public GameObject m_progress;

	private GameObject m_curBowl;
	private int m_addCount;
	private int m_finishCount;
	private int m_flavorIndex;
	private bool m_accEnable;
	/// <summary>
	/// Guards FinishMixFlavor, which both the mixer and the progress bar call; ShowSmallBowl clears
	/// it for each new round.
	/// </summary>
	private bool finished = false;


	// Use this for initialization
	protected override void Start()
	{
		base.Start ();
		// Dropping the big bowl onto a small bowl's collider starts a batter pour.
		m_bigBowl.GetComponent<CollisionSpriteTool>().m_onHoverCollisions = OnBowlHoverCollision;
		m_bigBowl.GetComponent<CollisionSpriteTool>().m_onHoverOutCollisions = OnBowlHoverOutCollision;
		// Brings the big bowl back after it tweens home, since OnBowlHoverCollision hides it and
		// turns its drag off.
		m_bigBowl.GetComponent<SpriteDrag>().OnTweenBackAction += delegate(SpriteDrag obj) {
			m_bigBowl.GetComponent<SpriteDrag>().enabled = true;
			m_bigBowl.GetComponent<SpriteRenderer>().enabled = true;
		};
		// The spoon cannot be dragged until its show effect ends.
		m_spoon.GetComponent<SpriteDrag>().enabled = false;
		m_spoon.GetComponent<UIEffect>().OnShowEnd += delegate(){
			m_spoon.GetComponent<SpriteDrag>().enabled = true;
		};
		m_spoon.GetComponent<SpriteDrag>().OnBeginDragAction += OnDragBegin;
		m_spoon.GetComponent<SpriteDrag>().OnEndDragAction += OnDragEnd;
		m_spoon.GetComponent<UIEffect>().OnShowEnd += delegate() {
            m_spoon.GetComponent<SpriteTouch>().enabled = true;
        };
		// Tilt input and tapping are accepted only once the bottle has finished appearing.
		m_flavorBottle.GetComponent<UIEffect>().OnShowEnd += delegate() {
            m_accEnable = true;
            m_flavorBottle.GetComponent<SpriteTouch>().enabled = true;
			GuideManager.Instance.ShowGuideDisplay("tilt",m_flavorBottle.transform.position+new Vector3(-1,1),true);
        };
		CollisionSpriteTool ost = m_spoon.GetComponent<CollisionSpriteTool>();
        ost.m_onHoverCollisions += OnToolHoverCollision;
        ost.m_onHoverOutCollisions += OnToolHoverOutCollision;

		m_spoon.GetComponent<SpriteDrag>().OnEndDragAction += OnDragEnd;
		AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide, 0.2f);
	}

	protected override void OnEnd()
	{
		AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_liquid_mix);
	}

	void Update () 
	{
        if (!m_accEnable)
        {
            return;
        }
        Vector3 acc = Input.acceleration;
        // Only a left tilt counts. An acc.x of -0.2 rotates the bottle 18 degrees, and past -0.3
        // (27 degrees) it pours once, because m_accEnable is cleared first.
        if (acc.x < 0)
        {
            m_flavorBottle.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -acc.x * 90));
            if (acc.x < -0.3f)
            {
				m_accEnable = false;
                PourFlavor();
            }
        }
	}

	protected override void OnStart()
	{
		foreach(GameObject go in m_bowls)
		{
            go.SetActive(true);
            // Empties every small bowl and re-enables its collider so it can receive batter again.
            go.GetComponent<Container>().PourFood(true, 0);
            go.GetComponent<BoxCollider2D>().enabled = true;
        }
		m_bigBowl.SetActive (true);
		m_bigBowl.GetComponent<Container> ().PourFood (true, 0);
		m_bigBowl.GetComponent<Container> ().AddFood ("icecream/cream/batter/6.png",null, false,3);
		m_bigBowl.GetComponent<UIEffect>().show();
		m_addCount = 0;
		m_finishCount = 0;
	}

	private void ShowSmallBowl(int index)
    {
        finished = false;
        // Bowls before index fade and return to scale 1. The bowl at index becomes m_curBowl,
        // moves to (0,-1) after half a second and doubles in size. Later bowls fade.
        for (int i = 0; i < m_bowls.Length; i++)
        {
            GameObject go = m_bowls[i];
            if (i < index)
            {
                go.GetComponent<UIEffect>().disAppear(true);
                go.transform.DOScale(1,1f);
            }
            else if (index == i)
            {
                m_curBowl = go;
				go.transform.DOMove(new Vector3(0,-1,0),1f).SetDelay(0.5f);
				go.transform.DOScale(2f, 1);
            }
            else
            {
                go.GetComponent<UIEffect>().disAppear(true);
            }
        }
		// m_flavorsIndex needs at least four entries, since m_finishCount reaches 3 here.
		m_flavorIndex = GameDatas.Instance.m_flavorsIndex[m_finishCount];

		MixMananger.Instance.Reset ();
		MixMananger.Instance.m_mixture = m_curBowl.GetComponent<Container> ().foodRoot;
		MixMananger.Instance.m_mixStartIndex = 0;
        // Two mix stages of 200 steps each make 400 steps, the total that OnToolHoverCollision
        // divides by.
        MixMananger.Instance.m_mixNumbs = 2;
        MixMananger.Instance.m_mixSpeed = 200;
        MixMananger.Instance.m_mixRotateSpeed = 0;
        MixMananger.Instance.m_mixPath = "icecream/cream/small/";
		MixMananger.Instance.onMixFinishEvent = delegate() {
			Debug.Log ("========mix finished =======");
			FinishMixFlavor ();
		};
		// At stage 1 the mixture image switches to the flavor's one-based picture.
		MixMananger.Instance.onMixCallbackEvent = delegate(int step) {
			if (step == 1) {
				MixMananger.Instance.ChangeImage (m_flavorIndex + 1);
			}
			m_curBowl.GetComponent<Container>().foodRoot.transform.localPosition = new Vector3(0,0.1f,0);
		};

		m_progress.GetComponent<Progress> ().onProgressFinishCallback = delegate() {
			Debug.Log("========mix finished =======");
			FinishMixFlavor();
		};

		// Flavor asset names are one-based: m_flavorIndex 0 loads flavor/1_1.png for the bottle
		// and flavor/1_2.png for its cap.
		StartCoroutine (SpriteLoader.LoadTexture (SpriteLoader.ResourceType.StreamingAssets, "flavor/" + (m_flavorIndex + 1) + "_1.png", m_flavorBottle, null));
        Transform capTf = m_flavorBottle.transform.Find("cap");
        if (capTf)
        {
            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "flavor/" + (m_flavorIndex + 1) + "_2.png", capTf.gameObject, null));
            // Puts the cap back at the cappos marker, undoing the move made by the previous pour.
            capTf.transform.localPosition = m_flavorBottle.transform.Find("cappos").localPosition;
        }

        m_flavorBottle.SetActive(true);
		m_flavorBottle.GetComponent<UIEffect> ().show ();
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide, 0f);
		AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_add_coloring, 0.3f);
	}

	public void OnBowlHoverCollision (Collider2D col)
	{
		m_bigBowl.GetComponent<SpriteRenderer>().enabled = false;
		m_bigBowl.GetComponent<SpriteDrag> ().enabled = false;
        PourIngredient pi = m_bigBowl.GetComponent<PourIngredient>();
        pi.target = col.gameObject;
		// The target collider is switched off so the same small bowl is not filled twice.
		col.enabled = false;
        pi.onPouring = delegate () {
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_pouring_sauce, 0f);
            col.GetComponent<Container>().AddFood("icecream/cream/batter/small.png", null, true, 2f);
            // The first argument grows by 5 per pour: 5, 10, 15 and 20 across the four pours.
            m_bigBowl.GetComponent<Container>().PourFoodPercent((m_addCount + 1) * 5, 10, true, 1.5f);
        };
        pi.onPourFinish = delegate {
            m_addCount++;
            // The fourth pour ends the batter phase and starts the first flavor round; earlier
            // pours send the big bowl back for another drop.
            if (m_addCount >= 4)
            {
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.GoodJob(), 0f);
                m_bigBowl.GetComponent<UIEffect>().disAppear(true);
                ShowSmallBowl(m_finishCount);
            }
            else
			{
				m_bigBowl.GetComponent<SpriteDrag>().BackPosition();
			}
		};
		pi.DoPourIngredient();
	}

	public void OnBowlHoverOutCollision(Collider2D col)
	{
	}

    public void OnToolHoverCollision(Collider2D col)
    {
		AudioManager.Instance.PlayMusic(SoundConifgs.Sound_liquid_mix,1,true);
        MixMananger.Instance.DoMix(false);
        // Each hover does a mix step and maps the count to a percent: with 400 total steps, a
        // count of 100 shows 25.
        float total = MixMananger.Instance.m_mixNumbs * MixMananger.Instance.m_mixSpeed;
        m_progress.GetComponent<Progress>().UpdateManualPercent(100 * MixMananger.Instance.mixCurrentCount / total);
    }

    public void OnToolHoverOutCollision(Collider2D col)
    {
		AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_liquid_mix);
    }

	public void OnDragBegin(SpriteDrag go)
	{
	}

	public void OnDragEnd(SpriteDrag go)
	{
		AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_liquid_mix);
	}

	public void OnFlavorBottleClick()
	{
        m_flavorBottle.GetComponent<SpriteTouch>().enabled = false;
        PourFlavor();
    }
    /// <summary>
    /// Pours the current flavor into m_curBowl. Clearing m_accEnable and the bottle's touch first
    /// keeps tilt and tap from starting a second pour.
    /// </summary>
    private void PourFlavor()
    {
        m_accEnable = false;
        m_flavorBottle.GetComponent<SpriteTouch>().enabled = false;
        GuideManager.Instance.RemoveAllGuides();
        Transform capTf = m_flavorBottle.transform.Find("cap");
        if (capTf)
        {
			AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_bottle_open, 0f);
            capTf.DOMove(new Vector3(0, 10), 0.6f);
        }
        // A new drop particle is made for each pour, textured with the one-based flavor image and
        // parented beside the bottle.
        GameObject particle = GameObject.Instantiate(Resources.Load("Prefab/CornDrop") as GameObject);
        particle.GetComponent<Particle2DSystem>().configValues.texture = Resources.Load("Texture/flavor"+(m_flavorIndex+1)) as Texture2D;
        particle.transform.SetParent(m_flavorBottle.transform.parent, false);
        particle.GetComponent<Particle2DSystem>().sortingLayerName = "MakeFront";

        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "flavor/" + (m_flavorIndex + 1) + "_1.png", m_flavorBottle, null));

        m_flavorBottle.GetComponent<PourIngredient>().onPouring = delegate ()
        {
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_water_drop, 0f);
            particle.transform.position = m_flavorBottle.GetComponent<PourIngredient>().triggle.transform.position;
            particle.GetComponent<Particle2DSystem>().Play();
            GameObject go = m_curBowl.GetComponent<Container>().AddFood("flavor/" + (m_flavorIndex + 1) + ".png", null, true,3);
            go.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        };
        // Once pouring ends, the spoon and a reset progress bar appear. The spoon's colliders are
        // then taken from the current bowl, so hovering over it drives the mix.
        m_flavorBottle.GetComponent<PourIngredient>().onPourFinish = delegate {
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.GoodJob(), 0f);
            particle.GetComponent<Particle2DSystem>().Stop();
            m_spoon.SetActive(true);
            m_spoon.GetComponent<UIEffect>().show();
            m_spoon.GetComponent<CollisionSpriteTool>().collidersContainer = m_curBowl.transform;
            m_spoon.GetComponent<CollisionSpriteTool>().updateContainer();
            m_progress.SetActive(true);
            m_progress.GetComponent<Progress>().Reset();
            m_progress.GetComponent<UIEffect>().show();
            m_curBowl.GetComponent<BoxCollider2D>().enabled = true;
        };
        PourIngredient pi = m_flavorBottle.GetComponent<PourIngredient>();
        pi.DoPourIngredient();
    }

	public void FinishMixFlavor()
	{
		if(finished)
		{
			return;
		}
		AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_liquid_mix);
		finished = true;
		m_finishCount ++;
		m_spoon.GetComponent<SpriteDrag>().enabled = false;
		m_spoon.GetComponent<UIEffect>().disAppear(true);
		m_progress.GetComponent<UIEffect>().disAppear(true);
		// Four finished bowls end the layer; fewer start the next round with the bowl at
		// m_finishCount.
		if (m_finishCount >= 4)
        {
            OnNextStep(1f);
        }
        else
        {
            ShowSmallBowl(m_finishCount);
		}
	}
}
