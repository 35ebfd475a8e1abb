/*
 * Fills the chosen cup from a juice machine in three flavor bands, leaving for a separate
 * juice-making scene and coming back between flavors. Start sets up the machine and its callbacks,
 * then hides this layer at once, stores it as the previous scene object and pushes the juice
 * scene. Each time the layer returns, OnStart advances the shared flavor index and pushes the
 * juice scene again until the index reaches 3, then shows the machine. Update watches the juice
 * height; when a band is full, OnFinishAdd stops pouring and hides the machine, whose disappear
 * callback loads the next flavor and shows it again.
 */
using UnityEngine;
using DG.Tweening;

namespace SlushPage{
public class FillCupLayer : BaseLayer{
    
    public JuiceMachine m_machine;

    public Drink m_drink;

    public float m_machineScale = 100;

    /// <summary>
    /// Blocks a second new-flavor tap until OnStart or the machine's disappear callback clears it.
    /// </summary>
    bool m_click;

    int m_count = 0;

    /// <summary>
    /// Set while a band is complete; it stops Update's height check and handle presses until the
    /// machine's disappear effect has ended.
    /// </summary>
    bool m_finish = false;

    int m_curStep;

    int m_addCount = 0;

    bool m_init = false;


	// Use this for initialization
	protected override void Start () {
        base.Start();

        m_curStep = 0;

        m_addCount = 0;
        // Number of bands the cup is split into for the height check in Update.
        m_count = 3;

        Debug.Log("====="+"m_patternIndex==="+GameDatas.Instance.m_patternIndex);

        m_drink.UpdateCup(GameDatas.Instance.m_cupIndex);
     

        m_machine.m_pathPre = "juice_machine/2/";

        m_machine.m_particlePathPre = "slushy";
        // The machine mask and the juice sprite are both given the same loaded material.
        m_machine.GetComponent<SpriteMask>().maskMaterials = new Material[1]{Resources.Load("Material/JuiceMachineMask1")as Material };
        m_machine.m_juice.GetComponent<SpriteRenderer>().material = Resources.Load("Material/JuiceMachineMask1") as Material;
        
        m_machine.OnJuiceHandleDown = OnJuiceHandleDown;
        m_machine.OnJuiceHandleUp = OnJuiceHandleUp;
        m_machine.OnJuiceNewClick = OnJuiceNewClick;

        m_machine.SetMachineEnable(true);

        m_machine.setJuiceEmpty(false);

        // Runs after every disappear of the machine, so the flavor for the next band is picked
        // from m_curStep as already advanced by OnFinishAdd.
        m_machine.GetComponent<UIEffect>().OnDisAppearEnd += delegate
        {
            m_machine.UpdateFlavor(m_curStep);
            m_machine.SetHandleEnable(true);
            m_machine.GetComponent<UIEffect>().show();
            m_finish = false;
            m_click = false;
        };

        m_drink.onAddJuiceFinish = delegate
        {
            m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Next", true);
        };

        

        // Marks setup as done, so later OnStart calls no longer return early.
        m_init = true;
        gameObject.SetActive(false);
        GameDatas.Instance.m_preSceneObj = gameObject;
        MySceneManager.Instance.PushScene("MakeJuiceScene",0.0f);
        

    }
	
	// Update is called once per frame
	void Update () {

        if(m_finish){
            return;
        }
        Transform back = m_drink.m_juice.transform.Find("back");
        if(back){
            // The target is 0.4 above the bottom plus the filled share of the cup: with m_minY 0,
            // m_maxY 3 and m_count 3, the first band ends at y 1.4, the second at 2.4 and the
            // third at 3.4.
            if(back.localPosition.y >= 0.4f+m_drink.m_minY + (m_drink.m_maxY-m_drink.m_minY)/m_count*(m_addCount+1)){
                OnFinishAdd();
            }
        }

        
	}

    protected override void OnStart () {
        GameDatas.Instance.m_juiceMachineGroup = 1;
        // The flavor index goes up on every OnStart, even before setup is done. An index of 1
        // becomes 2 and the juice scene is pushed again; an index of 2 becomes 3 and the machine
        // is shown.
        int index = ++GameDatas.Instance.m_flavorIndex;
        if(!m_init){
            return;
        }
        if(index < 3){
            gameObject.SetActive(false);
            GameDatas.Instance.m_preSceneObj = gameObject;
            MySceneManager.Instance.PushScene("MakeJuiceScene",0.0f);
            return;
        }
        m_finish = false;
        m_click = false;
        m_machine.UpdateFlavor(0);
        m_machine.gameObject.GetComponent<UIEffect>().show();

        m_gameUI.GetComponent<GameUIManager>().onClick += OnGameUIClick;


        
    }

    protected override void OnEnd () {
        m_gameUI.GetComponent<GameUIManager>().onClick -= OnGameUIClick;
        m_finish = false;
    }

    void OnJuiceHandleDown(GameObject go){
        if(m_finish){
            return;
        }

        Debug.Log("=====OnJuiceHandleDown===");

        RewardManager rewardManager = gameObject.GetComponent<RewardManager>();
        if(rewardManager != null){
            Debug.Log("============name========"+go.transform.parent.name);
            // When the reward manager takes the request for the handle's parent, no juice is
            // poured.
            bool tag = rewardManager.Requeset(go.transform.parent.gameObject,0);
            Debug.Log("======request==="+tag);
            if(tag){
                return;
            }
        }
        
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_press_keyboard,0f);
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.GreateChoice(),0.5f);
        JuiceMachine machine = go.GetComponent<JuiceMachine>();
        // The flavor comes from the machine that sent the event, not from m_machine.
        int flavorIndex = machine.flavorIndex;
        m_drink.AddJuice(flavorIndex,0.01f);
        machine.DoStartAddJuice();
    
    }

    void OnJuiceHandleUp(GameObject go){
        m_drink.StopAddJuice();
    }

    void OnJuiceNewClick(GameObject go){
        if(m_click){
            return;
        }

        RewardManager rewardManager = gameObject.GetComponent<RewardManager>();
        if(rewardManager != null){
            bool tag = rewardManager.Requeset(go.transform.parent.gameObject,0);
            Debug.Log("======request==="+tag);
            if(tag){
                return;
            }
        }

        m_click = true;
        
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_click_button,0f);
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_start_new_flavor,0.5f);
        // The tapped object's tag becomes the flavor index before the juice scene is pushed;
        // m_click stays set, so repeated taps push the scene only once.
        GameDatas.Instance.m_flavorIndex = go.GetComponent<BaseObject>().tag;
        gameObject.SetActive(false);
        GameDatas.Instance.m_preSceneObj = gameObject;
        MySceneManager.Instance.PushScene("MakeJuiceScene",0.0f);
    }

    void OnGameUIClick(GameObject go){
        if(go.name == "Btn_Next"){
            OnNextStep(1.0f,-1);
            // The layer is destroyed right after moving on, which is why the method returns at
            // once.
            DestroyImmediate(gameObject);
            return;
        }
    }




    void OnFinishAdd(){
        Debug.Log("=====OnFinishAdd=====");
        // Pouring stops and the handle is released and disabled before the machine disappears, and
        // both counters advance so the next height target and flavor move up one band.
        m_finish = true;

        m_drink.StopAddJuice();

        m_machine.OnHandleUp();
        
        m_machine.SetHandleEnable(false);

        m_machine.GetComponent<UIEffect>().disAppear(true);
        m_addCount++;
        m_curStep++;
    }
}
}
