/*
 * Runs the drinking step: the cup chosen earlier is shown, holding the straw drinks and releasing
 * it stops. Start wires one-time callbacks on the drink, while OnStart and OnEnd add and remove
 * the straw and UI-button handlers as a matched pair. When the drink is finished, Drink Again and
 * Next appear. Next shows the recipe and leaves for the choose scene once the recipe disappears,
 * and Back resets the drink and returns to the previous layer.
 */
using UnityEngine;
using DG.Tweening;

public class DrinkLayer : BaseLayer{
	public Drink m_drink;

    public GameObject m_tapEat;

    public GameObject m_recipy;

    /// <summary>
    /// Counts straw presses since the layer started or since the drink was last finished; only a
    /// count of zero can slide the tap hint away.
    /// </summary>
    int m_eatCount;


    // Use this for initialization
	protected override void Start () {
		base.Start();

        m_drink.UpdateCup(GameDatas.Instance.m_cupIndex);


        m_drink.drinkEnable = true;

        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_cant_wait_try,0.5f);

        // Runs once the drink's show effect ends, so the recipe, the delayed tap hint and the
        // straw collider are set up only after the drink is in place.
        m_drink.GetComponent<UIEffect>().OnShowEnd += delegate
        {
            m_recipy.GetComponent<RecipeLayer>().UpdateRecipe(GameDatas.Instance.m_packageIndex);
            m_tapEat.GetComponent<UIEffect>().delayShow(1.0f);


            // The straw's collider is replaced rather than kept, since a freshly added
            // BoxCollider2D sizes itself to the sprite shown at that moment; SpriteTouch.UpdateCol
            // is then called so the touch component is told of the new collider.
            if(m_drink.m_straw.GetComponent<BoxCollider2D>()){
                Destroy(m_drink.m_straw.GetComponent<BoxCollider2D>());
            }
            m_drink.m_straw.AddComponent<BoxCollider2D>();
             m_drink.m_straw.GetComponent<SpriteTouch>().UpdateCol();
        };


        m_drink.onDrinkJuiceFinish = delegate
        {
            m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_DrinkAgain",true);
            m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Next",true);
            // Reset to zero so the next press after a finished drink counts as the first again.
            m_eatCount = 0;
        };

        

        m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Back",true);

        m_gameUI.GetComponent<GameUIManager>().ShowUILayer(GameUIManager.GameUIType.ShareUI);
        
	}

    protected void Update(){
        
    }


    protected override void OnStart(){
        m_drink.m_straw.GetComponent<SpriteTouch>().onDownCallback += OnStrawTouchDown;
        m_drink.m_straw.GetComponent<SpriteTouch>().onUpCallback += OnStrawTouchUp;

        m_gameUI.GetComponent<GameUIManager>().onClick += OnUIButtonClick;

        m_tapEat.SetActive(true);

        m_drink.UpdateStraw(GameDatas.Instance.m_strawIndex,false);

        m_eatCount = 0; 
    }
	protected override void OnEnd(){
		m_drink.m_straw.GetComponent<SpriteTouch>().onDownCallback -= OnStrawTouchDown;
        m_drink.m_straw.GetComponent<SpriteTouch>().onUpCallback -= OnStrawTouchUp;

        
        m_gameUI.GetComponent<GameUIManager>().onClick -= OnUIButtonClick;

        m_tapEat.GetComponent<UIEffect>().Restart();
	}


    void OnStrawTouchDown(GameObject go){
       Debug.Log("=======");
        // On a first press, the hint slides to local x -9 over one second and is deactivated at
        // the end, but only if it is still active, so later first presses do not replay it.
        if(m_eatCount == 0){
            if(m_tapEat.activeSelf){
                m_tapEat.transform.DOLocalMoveX(-9.0f,1.0f).OnComplete(()=>{
                    m_tapEat.SetActive(false);
                });
            }
        }
        
        m_eatCount++;
        

        m_drink.DoDrink();
    }


    void OnStrawTouchUp(GameObject go){
        
        // Releasing the straw stops drinking, so drinking lasts only while the straw is held.
        m_drink.StopDrink();
    }

    void OnUIButtonClick(GameObject go){
        if(go.name == "Btn_Next"){
            // Drinking is switched off before the recipe opens so straw presses do nothing behind
            // it; the scene change waits for the recipe's disappear callback, right after the
            // completed level count is saved.
            m_drink.drinkEnable = false;
            m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Next",false);
            m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Back",false);
            m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_DrinkAgain",false);

            m_recipy.SetActive(true);
            m_recipy.GetComponent<UIEffect>().show();
            m_recipy.GetComponent<RecipeLayer>().onRecipyDisappear = delegate{
                UnlockManager.instance.SaveLvCompleteCount();
                MySceneManager.Instance.ReplaceScene("ChooseScene",0f,false);
            };
        }else if(go.name == "Btn_Back"){
            // Back leaves only Next visible and puts the drink back to its start with DrinkAgain
            // before GoBack.
            m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Next",true);
            m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Back",false);
            m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_DrinkAgain",false);
            m_drink.DrinkAgain();
            GoBack();
        }else if(go.name == "Btn_DrinkAgain"){
            m_drink.drinkEnable = false;
            m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_DrinkAgain",false);
            // Drinking comes back only after the button's hide effect ends; the handler removes
            // itself, so a later hide (Next) does not turn drinking back on.
            UIEffect effect = m_gameUI.GetComponent<GameUIManager>().GetButton("Btn_DrinkAgain").GetComponent<UIEffect>();
            // The delegate is declared as null first so its own body can refer to it when
            // unsubscribing.
            System.Action enable = null;
            enable = delegate{
                m_drink.drinkEnable = true;
                effect.OnDisAppearEnd -= enable;
            };
            effect.OnDisAppearEnd += enable;
            // Any drinking in progress is stopped before the drink is reset.
            m_drink.StopDrink();
            m_drink.DrinkAgain();
        }
    }
    
}
