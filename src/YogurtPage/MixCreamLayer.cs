/*
 * Runs one yogurt-making step in stages: pouring heavy cream and yogurt into a bowl, cutting fruit
 * with a knife and sliding it into the bowl, then stirring with a chosen mixer until a progress
 * bar fills. Start subscribes this class to the begin, end and trigger events of each tool's drag
 * and collision components, and OnDragActionTrigger dispatches on the dragged object's BaseObject
 * tag to the matching stage. The counter m_addCount and the list m_fruitsList decide when a stage
 * is done, and FinishAddIngredient moves from pouring to cutting (step 0) and from cutting to
 * mixing (step 1). Mixing is handed to the MixMananger singleton once a mixer is chosen, and
 * either its finish event or the progress bar's finish callback ends the layer through OnFinish,
 * whose body runs at most once.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace YogurtPage
{
    public class MixCreamLayer : BaseLayer
    {
        /// <summary>
        /// Values are compared against BaseObject.tag cast to int, so their order fixes the numbers
        /// 0 to 5; reordering or inserting members changes which tools match which branch.
        /// </summary>
        private enum IngredientTag
        {
            eYogurt,
            eHaveCream,
            eBoard,
            eKnife,
            eMixToolNormal,
            eMixTollElectric,
        }

        public GameObject m_bowl;
        public GameObject m_haveCream;
        public GameObject m_yogurt;
        public GameObject m_yogurtSpoon;

        public GameObject m_board;
        public GameObject m_knife;
        public GameObject m_fruits;

        public GameObject m_mixToolElectric;
        public GameObject m_mixToolNormal;
        public GameObject m_mixToolElectricIcon;
        public GameObject m_mixToolNormalIcon;
        /// <summary>
        /// Points at whichever mixer the player chose (electric or normal) once an icon is dropped;
        /// OnFinish and OnSpriteDragToolEnd read it, so it must be set before mixing starts.
        /// </summary>
        public GameObject m_mixTool;
        public GameObject m_mixCollider;
        public GameObject m_progress;

        public Material bowlMat;

        /// <summary>
        /// Fruits still waiting to be cut, in creation order; the knife always targets index 0, and
        /// OnCutFinishCallback removes that entry when its cut finishes.
        /// </summary>
        public List<GameObject> m_fruitsList = new List<GameObject>();

        /// <summary>
        /// Number of finished pours; the pour-finish callbacks compare it with 2 or 3 to decide
        /// when to advance to the next stage.
        /// </summary>
        int m_addCount;

        /// <summary>
        /// Copied from GameDatas in OnStart; selects how many fruits are created and how they are
        /// cut, and seeds the mix start index.
        /// </summary>
        int m_flavorIndex = 0;
        /// <summary>
        /// Set by the first OnFinish call so the second finish source (mix manager or progress bar)
        /// does nothing.
        /// </summary>
        bool finished = false;
        protected override void Start()
        {
            base.Start();
            // The cream, yogurt spoon and knife share the same handlers; only the cream and spoon
            // get the drag-end handler, so the knife keeps its sorting layer after a drag.
            m_haveCream.GetComponent<CollisionSpriteTool>().DragActionTriggerEvent += OnDragActionTrigger;
            m_yogurtSpoon.GetComponent<CollisionSpriteTool>().DragActionTriggerEvent += OnDragActionTrigger;
            m_knife.GetComponent<CollisionSpriteTool>().DragActionTriggerEvent += OnDragActionTrigger;

            m_haveCream.GetComponent<SpriteDrag>().OnBeginDragAction += OnDragBegin;
            m_yogurtSpoon.GetComponent<SpriteDrag>().OnBeginDragAction += OnDragBegin;
            m_knife.GetComponent<SpriteDrag>().OnBeginDragAction += OnDragBegin;

            m_haveCream.GetComponent<SpriteDrag>().OnEndDragAction += OnDragEnd;
            m_yogurtSpoon.GetComponent<SpriteDrag>().OnEndDragAction += OnDragEnd;

            // The mixer icons cannot be dragged until their show effect completes; the OnShowEnd
            // handlers below turn dragging back on.
            m_mixToolNormalIcon.GetComponent<SpriteDrag>().enabled = false;
            m_mixToolElectricIcon.GetComponent<SpriteDrag>().enabled = false;

            m_mixToolNormalIcon.GetComponent<UIEffect>().OnShowEnd += () =>
            {
                m_mixToolNormalIcon.GetComponent<SpriteDrag>().enabled = true;
            };

            m_mixToolElectricIcon.GetComponent<UIEffect>().OnShowEnd += () =>
            {
                m_mixToolElectricIcon.GetComponent<SpriteDrag>().enabled = true;
            };

            // Assigned with = rather than +=, so this replaces any handler the component already
            // held for the trigger event.
            m_mixToolElectricIcon.GetComponent<CollisionSpriteTool>().DragActionTriggerEvent = OnDragActionTrigger;
            m_mixToolNormalIcon.GetComponent<CollisionSpriteTool>().DragActionTriggerEvent = OnDragActionTrigger;

            m_mixToolElectricIcon.GetComponent<SpriteDrag>().OnBeginDragAction += OnDragBegin;
            m_mixToolNormalIcon.GetComponent<SpriteDrag>().OnBeginDragAction += OnDragBegin;

            m_mixToolElectricIcon.GetComponent<SpriteDrag>().OnEndDragAction += OnDragEnd;
            m_mixToolNormalIcon.GetComponent<SpriteDrag>().OnEndDragAction += OnDragEnd;
          
        }

        void Update()
        {
       
       
        }

        /// <summary>
        /// Reads the chosen flavor before any stage runs and hides everything used only in the
        /// mixing stage; ShowMixTool reactivates these later.
        /// </summary>
        protected override void OnStart()
        {
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide,0.1f);
            m_flavorIndex = GameDatas.Instance.m_flavorIndex;

            m_mixToolElectric.SetActive(false);
            m_mixToolNormal.SetActive(false);
            m_mixToolElectricIcon.SetActive(false);
            m_mixToolNormalIcon.SetActive(false);

            m_mixCollider.SetActive(false);
            m_progress.SetActive(false);
        }

        /// <summary>
        /// Raises the dragged sprite, and any Container children, to the "Tool" sorting layer so it
        /// draws above the scene while held.
        /// </summary>
        public void OnDragBegin(SpriteDrag go)
        {
            go.GetComponent<SpriteRenderer>().sortingLayerName = "Tool";

            Container con = go.GetComponent<Container>();
            if (con != null)
            {
                con.SetSortLayer("Tool");
            }

         

            int tag = go.GetComponent<BaseObject>().tag;
            // Only the mixer icons are checked against RewardManager; when its Requeset call
            // returns true the icon is sent back to its start position instead of being used.
            if (tag == (int)IngredientTag.eMixToolNormal || tag == (int)IngredientTag.eMixTollElectric)
            {
                var mananger=this.gameObject.GetComponent<RewardManager>();
                if (mananger != null)
                {
                    var flag = mananger.Requeset(go.gameObject, go.GetComponent<BaseObject>().tag);
                    Debug.Log("======request==="+flag);
                    if (flag)
                    {
                        go.GetComponent<SpriteDrag>().BackPosition();
                        return;
                    }
         
                }
            }
        }

        /// <summary>
        /// The "Default" layer is restored only after go.backDuring seconds: PrependInterval delays
        /// the callback so the sprite stays on top while it animates back to its start position.
        /// </summary>
        public void OnDragEnd(SpriteDrag go)
        {
            var seq = DOTween.Sequence();
            seq.AppendCallback(() =>
            {
                go.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
                Container con = go.GetComponent<Container>();
                if (con != null)
                {
                    con.SetSortLayer("Default");
                }
            });
            seq.PrependInterval(go.backDuring);

            // Any drag end stops the looping stir sound, in case a drag ends while the mixer is
            // still over the bowl.
            AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_liquid_mix);
        }

        /// <summary>
        /// Called when a dragged tool reaches its target; the knife is handled first and returns,
        /// every other tag is blocked while a pour or egg crack is in progress, then the tag
        /// selects the pour or mixer branch.
        /// </summary>
        private void OnDragActionTrigger(SpriteDrag dragSprite, CollisionSpriteTool tool)
        {
            GameObject go = dragSprite.gameObject;
            int tag = go.GetComponent<BaseObject>().tag;
            Debug.Log("==========tag==" + tag);

            if (tag == (int)IngredientTag.eKnife)
            {
                var seq = DOTween.Sequence();
                // Reads the cut position from the front fruit, so m_fruitsList must be non-empty
                // here; ShowCutUtil fills it before the knife is shown.
                Vector3 pos = m_fruitsList[0].GetComponent<CreamCutFruit>().GetNextCutWorldPos();
                // The knife first moves to 0.5 units right of the cut point, then down-left to
                // (0.3, -0.3) from it, each over 0.5 seconds, before the cut callback runs.
                seq.Append(m_knife.transform.DOMove(pos + new Vector3(0.5f, 0, 0), 0.5f));
                seq.Append(m_knife.transform.DOMove(pos + new Vector3(0.3f, -0.3f, 0), 0.5f));
                seq.AppendCallback(() =>
               {
                   m_fruitsList[0].GetComponent<CreamCutFruit>().DoCut();
                   // Re-enables the knife for the next cut while fruit remains;
                   // OnCutFinishCallback does the same after a fruit's last cut.
                   if (m_fruitsList.Count != 0)
                   {
                       m_knife.GetComponent<SpriteDrag>().enabled = true;
                       m_knife.GetComponent<SpriteDrag>().canDrag = true;
                   }

               });

                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_cut_food,0f);
                return;
            }
            else
            {
                // Static flags shared across instances; while another pour or crack is running the
                // drop is rejected and the sprite returns, so two pours never overlap.
                if (PourIngredient.isPouring || CrackEgg.isCracking)
                {
                    dragSprite.BackPosition();
                    return;
                }

                // Drawing on "Make" keeps the tool in front of the bowl while its pour animation
                // plays.
                go.GetComponent<SpriteRenderer>().sortingLayerName = "Make";
                Container con = go.GetComponent<Container>();
                if (con != null)
                {
                    con.SetSortLayer("Make");
                }
            }


            if (tag == (int)IngredientTag.eHaveCream)
            {

                // A PourMilk particle prefab is created per cream drop and parented beside the
                // carton so it shares the carton's coordinate space; onPouring moves it to the
                // pour trigger point before playing.
                GameObject obj = UnityEngine.GameObject.Instantiate(Resources.Load("Prefab/PourMilk") as GameObject);
                obj.transform.SetParent(go.transform.parent, false);
                obj.GetComponent<Particle2DSystem>().sortingLayerName = "MakeFront";

                var pour = go.GetComponent<PourIngredient>();

                pour.onPouring = () =>
                {
                    AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_pouring_juice,0f);
                    // Adds a heavy-cream layer to the bowl with the shared bowl material; the same
                    // material is later handed to MixMananger.
                    m_bowl.GetComponent<Container>().AddFood("Ingredient/inbowl/heavy_cream1.png", bowlMat, true, 3, new Vector2());

                    obj.transform.position = go.GetComponent<PourIngredient>().triggle.transform.position;
                    obj.GetComponent<Particle2DSystem>().Play();

                };

                pour.onPourFinish = () =>
                {
                    obj.GetComponent<Particle2DSystem>().Stop();

                    m_addCount++;

                    // Cream and yogurt may finish in either order: for example cream finishing
                    // first makes the count 1, and yogurt then makes it 2, which triggers the
                    // cutting stage.
                    if (m_addCount == 2)
                    {
                        FinishAddIngredient(0);
                    }

                    AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_good, 0f);
                };
                pour.DoPourIngredient();


            }
            else if (tag == (int)IngredientTag.eYogurt)
            {

                Debug.Log("==================++++++++++++++++");
                var pour = go.GetComponent<PourIngredient>();
                pour.onPouring = () =>
                   {

                       AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_pouring_sauce,0f);
                       m_bowl.GetComponent<Container>().AddFood("Ingredient/inbowl/yogurt2.png", bowlMat, true, 1, new Vector2(-0.2f, 0));

                       var seq = DOTween.Sequence();
                       seq.AppendCallback(() =>
                       {
                           // Swaps the spoon sprite 0.2 seconds before the spoon's pourTime ends;
                           // PrependInterval delays this callback by pourTime - 0.2 seconds.
                           this.StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "Ingredient/yogurt_spoon0.png", m_yogurtSpoon));
                       });
                       seq.PrependInterval(m_yogurtSpoon.GetComponent<PourIngredient>().pourTime - 0.2f);

                   };

                pour.onPourFinish = () =>
                {
                    m_addCount++;

                    Debug.Log("===m_addCount====="+m_addCount);
                    // The same threshold of 2 as the cream branch, so whichever of the two pours
                    // finishes second starts the cutting stage.
                    if (m_addCount == 2)
                    {//添加配料完成
                        FinishAddIngredient(0);
                    }

                    AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_great,0f);
                    m_yogurtSpoon.GetComponent<UIEffect>().disAppear(true);
                    m_yogurt.GetComponent<UIEffect>().disAppear(true);
                };
                pour.DoPourIngredient();

            }
            else if (tag == (int)IngredientTag.eBoard)
            {
                var pour = go.GetComponent<PourIngredient>();
                pour.onPouring = () =>
                {
                    AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_fall_down, 0f);
                    // The fruit group slides into the bowl over one second and is hidden when it
                    // arrives.
                    m_fruits.transform.DOMove(m_bowl.transform.position, 1f).OnComplete(() =>
                    {
                        m_fruits.SetActive(false);
                    });
                };

                pour.onPourFinish = () =>
                {
                    m_addCount++;

                    Debug.Log("===m_addCount=====" + m_addCount);
                    // The board pour advances to mixing only when it is the third finished pour,
                    // with FinishAddIngredient(1).
                    if (m_addCount == 3)
                    {
                        FinishAddIngredient(1);
                    }

                    AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_great, 0f);
                    m_yogurtSpoon.GetComponent<UIEffect>().disAppear(true);
                    m_yogurt.GetComponent<UIEffect>().disAppear(true);
                };
                pour.DoPourIngredient();
            }
            else if (tag == (int)IngredientTag.eMixTollElectric)
            {

                m_mixToolNormalIcon.GetComponent<UIEffect>().disAppear(true);

                m_mixToolElectric.SetActive(true);
                m_mixTool = m_mixToolElectric;

                // The mixer appears offset by (1, 1, 0) from the dropped icon's local position;
                // the two-argument Vector3 constructor leaves z at 0.
                m_mixTool.transform.localPosition = go.transform.localPosition + new Vector3(1, 1);
                go.SetActive(false);

                // The icon is deactivated and destroyed, so each icon can be used once; the other
                // icon is faded out just above.
                GameObject.Destroy(go);
            }
            else if (tag == (int)IngredientTag.eMixToolNormal)
            {
                m_mixToolElectricIcon.GetComponent<UIEffect>().disAppear(true);

                m_mixToolNormal.SetActive(true);
                m_mixTool = m_mixToolNormal;
                m_mixTool.transform.localPosition = go.transform.localPosition + new Vector3(1, 1);
                go.SetActive(false);
                GameObject.Destroy(go);

            }

            // Shared setup for either mixer: hover events drive stirring, and the drag-end handler
            // stops the sound and animation.
            if (tag == (int)IngredientTag.eMixToolNormal || tag == (int)IngredientTag.eMixTollElectric)
            {
                CollisionSpriteTool cTool = m_mixTool.GetComponent<CollisionSpriteTool>();
                cTool.m_onHoverCollisions += OnToolHoverCollision;
                cTool.m_onHoverOutCollisions += OnToolHoverOutCollision;
                m_mixTool.GetComponent<SpriteDrag>().OnEndDragAction += OnSpriteDragToolEnd;

                // Reset runs before the fields are set, so values left from an earlier use of the
                // singleton do not carry into this mix.
                MixMananger.Instance.Reset();
                MixMananger.Instance.m_mixture = m_bowl.GetComponent<Container>().foodRoot;
                MixMananger.Instance.m_mixStartIndex = m_flavorIndex;
                // With m_mixNumbs 2 and m_mixSpeed 200, OnToolHoverCollision uses 2 × 200 = 400 as
                // the count for a full progress bar.
                MixMananger.Instance.m_mixNumbs = 2;
                MixMananger.Instance.m_mixSpeed = 200;
                MixMananger.Instance.m_mixRotateSpeed = 0;
                MixMananger.Instance.m_mixPath = "yogurt/mix/";
                MixMananger.Instance.m_material = bowlMat;
                MixMananger.Instance.onMixFinishEvent = () =>
                {
                    Debug.Log("========mix finished =======");
                    OnFinish();

                };

                // Step 1 swaps the bowl image and enlarges the food root to 1.2 times; step 2
                // switches the image path to the syrup images, restores scale 1 and scales the new
                // image to 2.5.
                MixMananger.Instance.onMixCallbackEvent = (step) =>
                {
                    if (step == 1)
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_keep_stir_smooth,0f);
                        MixMananger.Instance.ChangeImage(1);
                        m_bowl.GetComponent<Container>().foodRoot.transform.localScale = Vector3.one * 1.2f;
                    }

                    if (step == 2)
                    {
                        MixMananger.Instance.m_mixPath="yogurt/syrup/syrup";
                        var img=MixMananger.Instance.ChangeImage(1);
                        m_bowl.GetComponent<Container>().foodRoot.transform.localScale = Vector3.one;
                        img.transform.localScale = new Vector3(2.5f,2.5f,2.5f);
                    }
                  

                };

                // A second route to OnFinish; the finished flag makes sure only the first of this
                // and onMixFinishEvent takes effect.
                m_progress.GetComponent<Progress>().onProgressFinishCallback = () =>
                  {
                      Debug.Log("========mix finished =======");
                      OnFinish();


                  };
                m_progress.SetActive(true);
                m_progress.GetComponent<UIEffect>().show();
            }
        }

        /// <summary>
        /// Each hover event advances the mix by one DoMix call and updates the bar as 100 ×
        /// mixCurrentCount / (m_mixNumbs × m_mixSpeed); for example 100 of 400 gives 25. The float
        /// cast keeps the division from truncating to whole numbers.
        /// </summary>
        public void OnToolHoverCollision(Collider2D col)
        {
            AudioManager.Instance.PlayMusic(SoundConifgs.Sound_liquid_mix,1,true,false);
            MixMananger.Instance.DoMix();
            var totalCount = MixMananger.Instance.m_mixNumbs * MixMananger.Instance.m_mixSpeed;
            m_progress.GetComponent<Progress>().UpdateManualPercent(100 * MixMananger.Instance.mixCurrentCount / (float)totalCount);
          
        }

        public void OnToolHoverOutCollision(Collider2D col)
        {
            AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_liquid_mix);
        }

        /// <summary>
        /// Only the electric mixer has a stick animation to stop; the normal mixer only stops the
        /// sound.
        /// </summary>
        public void OnSpriteDragToolEnd(SpriteDrag drag)
        {
            Debug.Log("========OnSpriteDragToolEnd =======");
            AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_liquid_mix);

            GameObject go = drag.gameObject;
            int tag = go.GetComponent<BaseObject>().tag;
            if (tag == (int)IngredientTag.eMixTollElectric)
            {
                m_mixTool.GetComponent<Agitator>().StopStickAnimation();
            }
        }

        /// <summary>
        /// Step 0 follows the cream and yogurt pours and shows the cutting tools; step 1 follows
        /// cutting and shows the mixer choice. Any other value does nothing.
        /// </summary>
        void FinishAddIngredient(int step)
        {
            Debug.Log("============FinishAddIngredient==" + step);
            if (step == 0)
            {
    

                ShowCutUtil();


            }
            else if (step == 1)
            {
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide,0f);
                ShowMixTool();

            }
        }

        /// <summary>
        /// Hides the bowl and shows the board, knife and fruit group, then builds one or two
        /// cuttable fruits under m_fruits according to the flavor.
        /// </summary>
        void ShowCutUtil()
        {
            m_bowl.GetComponent<UIEffect>().disAppear(true);
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide,0f);
            m_board.SetActive(true);
            m_knife.SetActive(true);
            m_fruits.SetActive(true);
     

            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_cut_fruits_first,0.5f);


            int fruitCount = 1;
            // Flavor 6 gives one Mint fruit with 3 cuts, flavor 5 one Vallian fruit with 2 cuts,
            // flavors 0, 3, 7 and 8 two Single fruits with 1 cut each, and any other flavor one
            // Normal fruit with 3 cuts for flavor 4 and 2 otherwise.
            if (m_flavorIndex == 6)
            {
                fruitCount = 1;
                for (int i = 0; i < fruitCount; i++)
                {

                    GameObject fruit = new GameObject("Fruit" + i);
                    fruit.AddComponent<CreamCutFruit>();
                    fruit.transform.SetParent(m_fruits.transform, false);
                    fruit.transform.localPosition = new Vector3(0, 0, 0);

                    var cutFruit = fruit.GetComponent<CreamCutFruit>();
                    cutFruit.m_cutStep = 3;
                    cutFruit.m_flavorIndex = m_flavorIndex;
                    cutFruit.m_fruitType = CreamCutFruit.FruitType.Mint;
                    // Texture prefix uses the flavor plus one, so for example flavor 2 loads from
                    // "Texture/fruit/3_".
                    cutFruit.m_pathPre = "Texture/fruit/" + (m_flavorIndex+1) + "_";

                    // Each fruit copies the group's BoxCollider2D size, so m_fruits must carry a
                    // BoxCollider2D.
                    cutFruit.m_colSize = m_fruits.GetComponent<BoxCollider2D>().size;
                    cutFruit.onCutFinishCallback = OnCutFinishCallback;
                    m_fruitsList.Add(fruit);
                }
            }
            else if (m_flavorIndex == 5)
            {
                fruitCount = 1;
                for (int i = 0; i < fruitCount; i++)
                {

                    GameObject fruit = new GameObject("Fruit" + i);
                    fruit.AddComponent<CreamCutFruit>();
                    fruit.transform.SetParent(m_fruits.transform, false);
                    fruit.transform.localPosition = new Vector3(0, 0, 0);

                    var cutFruit = fruit.GetComponent<CreamCutFruit>();
                    cutFruit.m_cutStep = 2;
                    cutFruit.m_flavorIndex = m_flavorIndex;
                    cutFruit.m_fruitType = CreamCutFruit.FruitType.Vallian;
                    cutFruit.m_pathPre = "Texture/fruit/" + (m_flavorIndex+1) + "_";

                    cutFruit.m_colSize = m_fruits.GetComponent<BoxCollider2D>().size;
                    cutFruit.onCutFinishCallback = OnCutFinishCallback;
                    m_fruitsList.Add(fruit);
                }
            }
            else if (m_flavorIndex == 0 || m_flavorIndex == 3 || m_flavorIndex == 7 || m_flavorIndex == 8)
            {
                fruitCount = 2;
                for (int i = 0; i < fruitCount; i++)
                {

                    GameObject fruit = new GameObject("Fruit" + i);
                    fruit.AddComponent<CreamCutFruit>();
                    fruit.transform.SetParent(m_fruits.transform, false);
                    // The two fruits sit side by side: i = 0 at x 0.6 and i = 1 at x 0.6 - 1.5 =
                    // -0.9.
                    fruit.transform.localPosition = new Vector3(0.6f - 1.5f * i, 0, 0);

                    var cutFruit = fruit.GetComponent<CreamCutFruit>();
                    cutFruit.m_cutStep = 1;
                    cutFruit.m_flavorIndex = m_flavorIndex;
                    cutFruit.m_fruitType = CreamCutFruit.FruitType.Single;
                    cutFruit.m_pathPre = "Texture/fruit/" + (m_flavorIndex+1) + "_";

                    cutFruit.m_colSize = m_fruits.GetComponent<BoxCollider2D>().size;
                    cutFruit.onCutFinishCallback = OnCutFinishCallback;
                    m_fruitsList.Add(fruit);
                }
            }
            else
            {

                GameObject fruit = new GameObject("Fruit");
                fruit.AddComponent<CreamCutFruit>();
                fruit.transform.SetParent(m_fruits.transform, false);
                fruit.transform.localPosition = new Vector3(0, 0, 0);
                var cutFruit = fruit.GetComponent<CreamCutFruit>();
                cutFruit.m_pathPre = "Texture/fruit/" + (m_flavorIndex+1) + "_";
                cutFruit.m_colSize = m_fruits.GetComponent<BoxCollider2D>().size;
                cutFruit.onCutFinishCallback = OnCutFinishCallback;
                m_fruitsList.Add(fruit);

                cutFruit.m_fruitType = CreamCutFruit.FruitType.Normal;
                cutFruit.m_flavorIndex = m_flavorIndex;
                if (m_flavorIndex == 4)
                    cutFruit.m_cutStep = 3;
                else
                    cutFruit.m_cutStep = 2;
            }
        }

        /// <summary>
        /// Called when a fruit finishes its cuts; the front entry is removed, so the next knife
        /// drop targets the next fruit. For two fruits, the first call leaves one and re-enables
        /// the knife, and the second empties the list and ends cutting.
        /// </summary>
        void OnCutFinishCallback()
        {
            Debug.Log("=========OnCutFinishCallback=");
            // Only the list entry is removed; the fruit object stays a child of m_fruits, which
            // OnFinishCut moves into the bowl.
            m_fruitsList.RemoveAt(0);
            if (m_fruitsList.Count == 0)
            {
                OnFinishCut();
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_fabulous,0f);
            }
            else
            {
                m_knife.GetComponent<SpriteDrag>().enabled = true;
                m_knife.GetComponent<SpriteDrag>().canDrag = true;
            }
        }

        /// <summary>
        /// Animates the cut fruit into the bowl: board and fruit tilt toward the bowl, the fruit
        /// group drops in and is reparented under the bowl's food root, then the board leaves and
        /// the bowl moves and grows before the mixing stage is shown.
        /// </summary>
        void OnFinishCut()
        {
            m_knife.GetComponent<UIEffect>().disAppear(true);
            m_bowl.SetActive(true);
            m_bowl.GetComponent<UIEffect>().Restart();

            var seq = DOTween.Sequence();
            seq.AppendCallback(() =>
            {
                for (int i = 0; i < m_fruits.transform.childCount; i++)
                {

                    // Random.Range with ints excludes the upper bound, so each piece spreads to x
                    // from 0.1 to 0.9 and y from 0.1 to 0.4; these tweens run on their own beside
                    // the sequence.
                    m_fruits.transform.GetChild(i).DOLocalMove(new Vector3(UnityEngine.Random.Range(1, 10) * 0.1f, UnityEngine.Random.Range(1, 5) * 0.1f), 1);
                }
            });
            seq.Append(m_board.transform.DOLocalMove(new Vector3(1, 2.5f, 0), 0.5f));
            // Join starts each of these tweens at the same time as the board's move, so the board
            // and fruit tilt together.
            seq.Join(m_board.transform.DORotate(new Vector3(0, 0, 60), 0.5f));
            seq.Join(m_fruits.transform.DOLocalMove(new Vector3(0.5f, 2.5f, 0), 1f));
            seq.Join(m_fruits.transform.DORotate(new Vector3(0, 0, 60), 0.5f));
            seq.Append(m_fruits.transform.DOLocalMove(new Vector3(-0.3f, 0, 0), 1f));
            seq.Join(m_fruits.transform.DORotate(new Vector3(0, 0, 0), 0.5f));
            seq.AppendCallback(() =>
           {
               // worldPositionStays is false, so m_fruits keeps its local values under the food
               // root and each piece is then reset to the root's origin.
               m_fruits.transform.SetParent(m_bowl.GetComponent<Container>().foodRoot.transform, false);

               m_bowl.GetComponent<Container>().SetSortLayer("Default");
               foreach (Transform item in m_fruits.transform)
               {
                   item.localPosition = Vector3.zero;
               }

           });
            seq.Append(m_board.transform.DORotate(new Vector3(0, 0, 0), 0.5f));
            seq.AppendCallback(() =>
           {
               m_board.GetComponent<UIEffect>().disAppear(true);
           });

            seq.Append(m_bowl.transform.DOLocalMove(new Vector3(0, -1, 0), 0.5f));
            seq.Join(m_bowl.transform.DOScale(1.3f, 0.5F));

            // Runs last, once the bowl has finished moving and scaling, so the mixer choice
            // appears only after the bowl is in place.
            seq.AppendCallback(() =>
            {

                FinishAddIngredient(1);
            });

        }

        /// <summary>
        /// Shows the collider the mixer must hover over and both mixer icons; the icons become
        /// draggable when their show effect ends, through the handlers set up in Start.
        /// </summary>
        void ShowMixTool()
        {
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_try_automatic_mixer,0f);
            m_mixCollider.SetActive(true);
            m_mixToolElectricIcon.SetActive(true);
            m_mixToolNormalIcon.SetActive(true);

            m_mixToolElectricIcon.GetComponent<UIEffect>().show();
            m_mixToolNormalIcon.GetComponent<UIEffect>().show();

        }

        /// <summary>
        /// Ends the layer once: stops the stir sound, disables and hides the chosen mixer and the
        /// progress bar, then calls the base class's OnNextStep with 1 and -1. m_mixTool must
        /// already be set.
        /// </summary>
        void OnFinish()
        {
            if (finished)
                return;

            finished = true;
            AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_liquid_mix);

            m_mixTool.GetComponent<SpriteDrag>().enabled = false;
            m_mixTool.GetComponent<UIEffect>().disAppear(true);

            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_ding,0f);
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_well_done,0.2f);

            m_progress.GetComponent<UIEffect>().disAppear(true);
            OnNextStep(1, -1); 
        }
    }

}
