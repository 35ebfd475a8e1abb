/*
 * Decorates the filled slushy in stages: the mix stick is dragged onto the drink and stirs it,
 * then ingredient 0 is poured, then ingredients 1 to 3, then 4 and 5, and last the item at index 6
 * is dropped on. Start hooks one trigger handler to the stick and to every ingredient and loads
 * the cup's juice textures. Each finished stage calls FinishAddIngredient, which shows the next
 * group of ingredients. After the last pour, the drink is captured and moved aside; dropping the
 * final item moves it back and ends the step. The ingredients array is read at indices 0 to 6, so
 * it needs at least seven entries.
 */
using UnityEngine;
using DG.Tweening;

namespace SlushyPage{
    public class DecorateLayer : BaseLayer{
        public Drink m_drink;

        public GameObject m_mixStick;

        public GameObject[] m_ingredients;

        public ScreenCaptureRect m_capture;

        public GameObject m_drinkCapture;

        /// <summary>
        /// Counts finished pours across all ingredients; the counts 1, 4 and 6 end the stages.
        /// </summary>
        int m_addCount = 0;

        // Use this for initialization
        protected override void Start () {
		    base.Start();

            // The mix stick and the ingredients share one trigger handler, which tells them apart
            // by object and tag.
            CollisionSpriteTool col = m_mixStick.GetComponent<CollisionSpriteTool>();
            col.DragActionTriggerEvent += OnDragActionTriggerEvent;

            m_drink.UpdateCup(GameDatas.Instance.m_cupIndex);

            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,
            "slushy/cup/juice1_h.png", m_drink.m_juice.transform.Find("Front1").gameObject));
            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,
            "slushy/cup/juice2_h.png", m_drink.m_juice.transform.Find("Front2").gameObject));
            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,
            "slushy/cup/juice3.png", m_drink.m_juice.transform.Find("Front3").gameObject));

            foreach(GameObject ingredient in m_ingredients){
                ingredient.GetComponent<CollisionSpriteTool>().DragActionTriggerEvent += OnDragActionTriggerEvent;

                ingredient.GetComponent<SpriteDrag>().OnBeginDragAction += OnBeginDragAction;
                ingredient.GetComponent<SpriteDrag>().OnEndDragAction += OnEndDragAction;
            }

            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide,0.3f);

            // The cream guide texture is loaded here so it is ready when tag 0 is first dragged.
            GuideManager.Instance.LoadTexute("slushy/dec/cream",SpriteLoader.ResourceType.StreamingAssets);
	    }

	    // Update is called once per frame
        void Update () {
		
	    }

        protected override void OnStart () {
		
	    }

	    protected override void OnEnd () {
		
	    }

        public void OnBeginDragAction(SpriteDrag go){
            int tag = go.GetComponent<BaseObject>().tag;
            // For tag 0, dragging swaps the item's sprite and shows a guide over the drink.
            if(tag == 0){
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_bottle_open,0f);

                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,
                "slushy/dec/whipped_cream2.png", go.gameObject));

                GuideManager.Instance.ShowGuideMove("slushy/dec/cream",m_drink.transform.position,m_drink.transform.position,
                true,0.5f,0.6f);
            }
            // Dragged objects go to the Tool sort layer and back to Make when released, so they
            // draw above the other items only while held.
            go.GetComponent<SortLayerManager>().SetSortLayer("Tool");
        }


        public void OnEndDragAction(SpriteDrag go){
            go.GetComponent<SortLayerManager>().SetSortLayer("Make");
        }

        public void OnDragActionTriggerEvent(SpriteDrag go,CollisionSpriteTool tooll){
            // Stirring: the stick jumps to the drink's x at y 0 in one second, the two mix layers
            // then fade in (mix2 starting two seconds after mix1), the stick moves back and forth
            // four times, lifts to y 2.5, disappears, and ingredient 0 is shown.
            if(go.gameObject == m_mixStick){
                AudioManager.Instance.PlayMusic(SoundConifgs.Sound_liquid_mix,1.0f);

                m_mixStick.GetComponent<SortLayerManager>().SetSortLayer("Default");
                Vector3 end = m_drink.transform.position;
                end.y = 0.0f;
                Sequence seq = DOTween.Sequence();
                seq.Append(m_mixStick.transform.DOJump(end,2.0f,1,1.0f));
                seq.AppendCallback(()=>{
                    m_drink.m_juice.transform.Find("mix1").GetComponent<SpriteRenderer>().DOFade(1.0f,2.0f);
                    m_drink.m_juice.transform.Find("mix2").GetComponent<SpriteRenderer>().DOFade(1.0f,2.0f).SetDelay(2.0f);
                });
                seq.Append(m_mixStick.transform.DOMoveX(0.6f,0.2f));
                seq.Append(m_mixStick.transform.DOMoveX(-0.4f,0.4f));
                seq.Append(m_mixStick.transform.DOMoveX(0.6f,0.2f));
                seq.Append(m_mixStick.transform.DOMoveX(-0.4f,0.4f));
                seq.Append(m_mixStick.transform.DOMoveX(0.6f,0.2f));
                seq.Append(m_mixStick.transform.DOMoveX(-0.4f,0.4f));
                seq.Append(m_mixStick.transform.DOMoveX(0.6f,0.2f));
                seq.Append(m_mixStick.transform.DOMoveX(-0.4f,0.4f));
                seq.Append(m_mixStick.transform.DOMoveY(2.5f,0.5f));
                seq.AppendCallback(()=>{
                    m_mixStick.GetComponent<UIEffect>().disAppear(true);
                    m_ingredients[0].SetActive(true);

                    AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide,0f);
                    AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_liquid_mix);
                });
            }else if(go.GetComponent<BaseObject>().tag == 6){

                // For tag 6, the dropped item is hidden, the cup shows its own lid, and the drink
                // moves back to x 0 before the step ends.
                go.gameObject.SetActive(false);
                m_drink.m_cup.CoverLid(true);
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_slushy_cup,0f);
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_great,0f);
                m_drink.transform.DOMoveX(0.0f,0.5f).OnComplete(()=>{
                    FinishAddIngredient(3);
                });
            
            }else{
                // Only one ingredient pours at a time; a drop during another pour sends the item
                // back to its position.
                if(PourIngredient.isPouring){
                    go.BackPosition();
                    return;
                }
                go.GetComponent<SortLayerManager>().SetSortLayer("Make");
                int tag = go.GetComponent<BaseObject>().tag;
                PourIngredient pour = go.GetComponent<PourIngredient>();
                // The first finished pour shows ingredients 1 to 3, the fourth shows 4 and 5, and
                // the sixth starts the final stage, so one pour for each of the six items moves
                // the decoration on.
                pour.onPourFinish = delegate{
                    m_addCount++;
                    if(m_addCount == 1){
                        AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_pouring_sauce);
                        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_well_done,0f);
                        FinishAddIngredient(0);
                    }else if(m_addCount == 4){
                        AudioManager.Instance.PlaySoundEffect(SoundConifgs.GoodJob(),0.0f);
                        FinishAddIngredient(1);
                    }else if(m_addCount == 6){
                        FinishAddIngredient(2);
                    }
                };
                pour.DoPourIngredient();

                

                // While pouring, tag 0 fades in the cream layer on the drink's top, and any other
                // tag fades in the powder layer named with the tag, for example tag 2 uses
                // cream_powder2.
                pour.onPouring = delegate{
                    if(tag == 0){
                        AudioManager.Instance.PlayMusic(SoundConifgs.Sound_pouring_sauce,1.0f);

                        Transform ingrediential = m_drink.m_top.transform.Find("cream");
                        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,
                        "slushy/dec/cream.png", ingrediential.gameObject));
                        ingrediential.GetComponent<SpriteRenderer>().DOFade(1.0f,3.0f);

                        // The cream guide shown since the drag began is removed once pouring
                        // starts.
                        GuideManager.Instance.RemoveAllGuides();

                    }else{

                        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_shake_sprinkles,0f);

                        Transform ingrediential = m_drink.m_top.transform.Find("cream_powder"+tag);
                        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,
                        "slushy/dec/cream_powder"+tag+".png", ingrediential.gameObject));
                        ingrediential.GetComponent<SpriteRenderer>().DOFade(1.0f,3.0f);
                    }
                };
            }
        }


        void FinishAddIngredient(int step){
            if(step == 0){
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide,0f);

                // Step 0 shows ingredients 1 to 3.
                for(int i = 0;i < 3;i++){
                    GameObject ingredient = m_ingredients[i+1];
                    ingredient.SetActive(true);
                }
            }else if(step == 1){
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide,0f);

                // Step 1 shows ingredients 4 and 5.
                for(int i = 4;i < 6;i++){
                    GameObject ingredient = m_ingredients[i];
                    ingredient.SetActive(true);
                }
            }else if(step == 2){
                // Step 2 captures the screen area before the drink moves, then, after 0.3 seconds,
                // slides the drink to x -1.45 and shows ingredient 6.
                m_capture.Capture(true);
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide,0f);
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_dont_forget_lid_on,0.6f);
                m_drink.transform.DOMoveX(-1.45f,0.5f).OnComplete(()=>{
                    GameObject ingredient = m_ingredients[6];
                    ingredient.SetActive(true);
                }).SetDelay(0.3f);
            }else if(step ==3){
                // Step 3 moves to the next step and destroys this layer at once.
                OnNextStep(1.0f,-1);
                DestroyImmediate(gameObject); 
            }
        }

    }
}
