/*
 * Lets the player pick a cup from a scroll view, slides a preview of the chosen cup into the layer
 * and marks it with an OK sign. On Next it resets the flavor index and moves on to the next step.
 */
using UnityEngine;
using DG.Tweening;

namespace SlushyPage{
public class ChooseCupLayer : BaseLayer{

	public GameObject m_ok;

    public CupScrollView m_scrollview;

    GameObject m_cup;

    /// <summary>
    /// Index of the cup now shown; starts at -1 so the first tap on any cup is taken.
    /// </summary>
    int m_cupIndex = -1;


    /// <summary>
    /// False while a cup is sliding in, so taps wait until it is in place.
    /// </summary>
    bool canTouch = true;

	// Use this for initialization
	protected override void Start () {
		base.Start();

        m_scrollview.onCupClick += OnCupClick;
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_galaxy_frappuccino_beautiful,0.5f);
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_make_icy_slushy_cream,3f);
    }

	// Update is called once per frame
	void Update () {
		
	}

	protected override void OnStart () {
		m_scrollview.gameObject.SetActive(true);
        
		m_scrollview.GetComponent<UIEffect>().show();

        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_slide_sight,0.0f);

        m_gameUI.GetComponent<GameUIManager>().onClick += OnGameUIClick;
        
	}

	protected override void OnEnd () {
        m_gameUI.GetComponent<GameUIManager>().onClick -= OnGameUIClick;

        m_scrollview.gameObject.SetActive(false);
	}
    

    public void OnCupClick(GameObject go,int index){
        // Tapping the cup already shown, or any cup while one is sliding in, does nothing.
        if(m_cupIndex == index){
            return;
        }

        if(!canTouch){
            return;
        }

        canTouch = false;

        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_slushy_cup,0f);
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.GreateChoice(),0.5f);
        RewardManager rewardManager = gameObject.GetComponent<RewardManager>();
        if(rewardManager != null){
             // When the reward manager takes the request, no cup slides in, so taps are let in again.
             bool tag = rewardManager.Requeset(go.gameObject,go.GetComponent<BaseObject>().tag);
            if(tag){
                canTouch = true;
                return;
            }   
        }

       

        m_ok.SetActive(true);

        m_ok.GetComponent<ScaleEffect>().show();

        // The OK mark is moved under the tapped cup and placed at its centre.
        m_ok.transform.SetParent(go.transform);
        m_ok.transform.localPosition = Vector3.zero;
        int cupTag = go.GetComponent<BaseObject>().tag;
        Debug.Log("===="+"choose===="+cupTag);
        // The shared cup index is the cup object's tag, while the preview is built from the scroll
        // index.
        GameDatas.Instance.m_cupIndex = cupTag;
        m_cupIndex = index;

        if(m_cup){
            // The old cup is kept in a local because m_cup is replaced below before this tween
            // ends.
            var oldCup = m_cup;
            m_cup.transform.DOMoveX(m_cup.transform.position.x+15.0f,0.5f).OnComplete(()=>{
                Destroy(oldCup);
            });
        }
        
        m_cup = GameObject.Instantiate(Resources.Load("Prefab/SlushyCup")as GameObject);
        m_cup.GetComponent<UICup>().m_cupPath = "slushy/cup/cup";
        m_cup.GetComponent<UICup>().UpdateCup(index);
        m_cup.GetComponent<UICup>().CoverLid(true);
        m_cup.transform.SetParent(transform,false);
        m_cup.transform.localScale = Vector3.one*0.9f;
        // The new cup starts 15 units to the right and slides to x 0 in half a second; taps are
        // let in again when it arrives.
        m_cup.transform.position = new Vector3(15,-1);

        m_cup.transform.DOMoveX(m_cup.transform.position.x-15.0f,0.5f).OnComplete(()=>{
            canTouch = true;
        });

        m_gameUI.ShowButton("Btn_Next",true);
    }


    void OnGameUIClick(GameObject go){
        if(go.name == "Btn_Next"){
            m_scrollview.gameObject.SetActive(false);
            // The flavor index starts at 0 for the fill step, which increments it each time that
            // step starts.
            GameDatas.Instance.m_flavorIndex = 0;
            OnNextStep(1.0f,-1);
            DestroyImmediate(gameObject);
        }
    }
}
}
