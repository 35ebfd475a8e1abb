/*
 * Runs the batter-making scene as a fixed chain of stages, and FinishAddIngredient opens each one
 * when the one before it completes. Milk, salt and powder are dragged to the bowl and poured until
 * m_addCount reaches 3. Three spoonfuls of flour then fill the sieve (m_addCount 3 to 6), and
 * three sieve shakes, by tap or by device shaking read in Update, move flour into the bowl. A
 * flavor picked from the scroll view is poured by tap or by tilting. Finally a mixer is chosen and
 * stirred until MixMananger or the progress bar reports the end. m_accEnable and m_accStep decide
 * whether Update watches for shaking or tilting, and the handlers turn input off while an
 * animation runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Hands off to the next scene by calling OnNextStep, from OnFinish, when mixing ends.
/// </summary>
public class MixFlourLayer : BaseLayer {
    public GameObject m_bowl;
    public GameObject m_milk;
    public GameObject m_salt;
    public GameObject m_powder;
    public GameObject m_flour;
    public GameObject m_flourSpoon;
    public GameObject m_sieve;
    public GameObject m_flavorBottle;

    public GameObject m_mixToolElectric;
    public GameObject m_mixToolNormal;

    public GameObject m_mixToolElectricIcon;
    public GameObject m_mixToolNormalIcon;

    /// <summary>
    /// Set at run time to whichever of the two real mixers the player picks; the hover and drag-end
    /// handlers work through it afterwards.
    /// </summary>
    public GameObject m_mixTool;
    public GameObject m_mixCollider;

    public Material m_bowMat;
    public GameObject m_flavorScrollView;

    public GameObject m_progress;
 
    /// <summary>
    /// The scroll item that is currently chosen; it is hidden while its flavor is shown on
    /// m_flavorBottle, and it is shown again and sent back when another item is picked.
    /// </summary>
    GameObject m_curFlavorBottle;

    /// <summary>
    /// Counter shared by two stages: milk, salt and powder each add one (0 to 3), then each flour
    /// spoonful adds one (3 to 6). The spoon branch indexes its sieve image with m_addCount - 3, so
    /// it relies on the first stage ending at exactly 3.
    /// </summary>
    int m_addCount=0;
    /// <summary>
    /// Completed sieve shakes, 0 to 3; at 3 sieving stops and the flavor stage opens.
    /// </summary>
    int m_sieveCount = 0;

    /// <summary>
    /// Tag of the chosen flavor item; paths use it plus one, e.g. index 0 loads "flavor/1.png" into
    /// the bowl.
    /// </summary>
    int m_flavorIndex = 0;

    /// <summary>
    /// Gates Update; it is cleared during each sieve shake and before pouring, so a running
    /// animation isn't started again by motion.
    /// </summary>
    bool m_accEnable = false;

    /// <summary>
    /// Last accelerometer reading that counted as a swing; each counted swing replaces it, so the
    /// next swing is measured from there.
    /// </summary>
    Vector3 m_startAcc = new Vector3();

    /// <summary>
    /// Swings counted toward the next sieve shake; the 40th one triggers SieveFlour and the count
    /// starts again at 0.
    /// </summary>
    int m_accCount = 0;

    /// <summary>
    /// 0 means Update looks for sideways shaking of the sieve; 1, set when a flavor is picked,
    /// means it tracks the tilt of the flavor bottle.
    /// </summary>
    int m_accStep = 0;

    /// <summary>
    /// Values match the BaseObject.tag ints on the draggable objects; the handlers cast these
    /// members to int to compare.
    /// </summary>
    enum IngredientTag
    {
        eMilk = 0,
        eSalt = 1,
        ePowder = 2,
        eFloorSpoon=3,
        eMixToolNormal=4,
        eMixTollElectric=5
    }
    /// <summary>
    /// Only milk, salt and powder are wired here; the flour spoon and the mixer icons get the same
    /// handlers later, when their stage opens.
    /// </summary>
    protected override void Start () {
        base.Start();

        // DragActionTriggerEvent is assigned rather than added to, so each object has a single
        // trigger handler.
        m_milk.GetComponent<CollisionSpriteTool>().DragActionTriggerEvent = OnDragActionTrigger;
        m_salt.GetComponent<CollisionSpriteTool>().DragActionTriggerEvent = OnDragActionTrigger;
        m_powder.GetComponent<CollisionSpriteTool>().DragActionTriggerEvent = OnDragActionTrigger;

        m_milk.GetComponent<SpriteDrag>().OnBeginDragAction += OnDragBegin;
        m_salt.GetComponent<SpriteDrag>().OnBeginDragAction += OnDragBegin;
        m_powder.GetComponent<SpriteDrag>().OnBeginDragAction += OnDragBegin;
        m_milk.GetComponent<SpriteDrag>().OnEndDragAction += OnDragEnd;
        m_salt.GetComponent<SpriteDrag>().OnEndDragAction += OnDragEnd;
        m_powder.GetComponent<SpriteDrag>().OnEndDragAction += OnDragEnd;

        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide, 0.3f, 1f);
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_cupcakes_cute, 0.5f);
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_make_cake_icecream, 3f);
    }
    /// <summary>
    /// In shake mode a reading counts only when x has moved more than 0.3 from the last counted
    /// reading. For example, going from 0.1 to 0.5 counts and 0.5 becomes the new reference, and 40
    /// such swings give one sieve shake.
    /// </summary>
    protected void Update()
    {   
        if (!m_accEnable) return;
        Vector3 acc = Input.acceleration;
        if (m_accStep == 0)
        {
            if (Mathf.Abs(acc.x - m_startAcc.x) > 0.3f)
            {
                m_startAcc = acc;
                m_accCount++;
                if (m_accCount % 40 == 0)
                {
                    m_accCount = 0;
                    SieveFlour();
                }
            }
        }
        else
        {
            // Only a tilt toward negative x turns the bottle, by -x*90 degrees, so x = -0.2 gives
            // 18 degrees. Once x goes below -0.3 (past 27 degrees) the pour starts and tracking
            // stops.
            if (acc.x < 0)
            {
                 m_flavorBottle.transform.localRotation = Quaternion.Euler(new Vector3(0,0,-acc.x * 90));
                 if (acc.x < -0.3f)
                 {
                     m_accEnable = false;
                     PourFlavor();
                 }
            }
        }
    }

    /// <summary>
    /// Hides the flavor list and stops the looping stir sound in case the layer ends during
    /// stirring.
    /// </summary>
    protected override void OnEnd()
    {
        m_flavorScrollView.SetActive(false);
        AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_liquid_mix);
    }

    /// <summary>
    /// Runs when a dragged object reaches its target collider, and the object's tag picks the
    /// branch. Each pour branch builds a particle effect and sets onPouring and onPourFinish on
    /// PourIngredient before starting the pour, so those callbacks reach the particle and the
    /// target through the closure.
    /// </summary>
    void OnDragActionTrigger(SpriteDrag dragSprite, CollisionSpriteTool tool)
    {
         GameObject target = dragSprite.gameObject;
         int tag = target.GetComponent<BaseObject>().tag;

         Debug.Log("==========tag==" + tag);
        // While another pour or an egg crack is running, the object is sent back to where it
        // started and nothing else happens.
        if (PourIngredient.isPouring || CrackEgg.isCracking)
        {
            dragSprite.BackPosition();
            return;
        }
       
        // Moves the object and its container layers to "Make" for the pour; OnDragEnd later drops
        // them to "Default".
        target.GetComponent<SpriteRenderer>().sortingLayerName = "Make";
        Container container = target.GetComponent<Container>();
        if (container != null)
        {
            container.SetSortLayer("Make");
        }
        if (tag == (int)IngredientTag.eMilk)
        {
           // The carton's Container is reset before its sprite is swapped to milk1.png below.
           target.GetComponent<Container>().Reset();
           GameObject particle = Instantiate(Resources.Load("Prefab/PourMilk") as GameObject);
           particle.transform.SetParent(target.transform.parent, false);
            particle.GetComponent<Particle2DSystem>().sortingLayerName = "MakeFront";
           
           target.GetComponent<PourIngredient>().onPouring = delegate()
           {
               AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_pouring_juice);
               // Each onPouring call adds another milk layer to the bowl using the shared bowl
               // material.
               m_bowl.GetComponent<Container>().AddFood("Ingredient/inbowl/milk2.png", m_bowMat, true, 3);
               particle.transform.position = target.GetComponent<PourIngredient>().triggle.transform.position;
               particle.GetComponent<Particle2DSystem>().Play();
           };

           target.GetComponent<PourIngredient>().onPourFinish = delegate()
           {  
               particle.GetComponent<Particle2DSystem>().Stop(false);
               m_addCount++;
               // Whichever of milk, salt or powder finishes third opens the flour stage; all three
               // pass step 0, since eMilk is 0.
               if (m_addCount == 3)
               {
                   FinishAddIngredient((int)IngredientTag.eMilk);
               }
               AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_good);
           };

           // The pour starts only in the coroutine's callback, after the pouring sprite has loaded
           // onto the carton.
           StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "Ingredient/milk1.png", target, delegate(){
               target.GetComponent<PourIngredient>().DoPourIngredient();
           }));
        }
        else if (tag == (int)IngredientTag.eSalt)
        {
          
            GameObject particle = Instantiate(Resources.Load("Prefab/PourSugar") as GameObject);
            // Unlike the milk and powder particles, the salt particle is parented to the shaker
            // itself, and its local angle is set to the negative of PourIngredient.rotateAngle.
            particle.transform.SetParent(target.transform, false);
            particle.GetComponent<Particle2DSystem>().sortingLayerName = "MakeFront";
            particle.transform.localRotation = Quaternion.Euler(new Vector3(0, 0,-target.GetComponent<PourIngredient>().rotateAngle));
            target.GetComponent<PourIngredient>().onPouring = delegate()
            {
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_salt_shaker);
                m_bowl.GetComponent<Container>().AddFood("Ingredient/inbowl/salt1.png", m_bowMat, true, 3);
                particle.transform.position = target.GetComponent<PourIngredient>().triggle.transform.position;
                particle.GetComponent<Particle2DSystem>().Play();
            };

            target.GetComponent<PourIngredient>().onPourFinish = delegate()
            {
                particle.GetComponent<Particle2DSystem>().Stop(false);
                m_addCount++;
                if (m_addCount == 3) {
                    FinishAddIngredient(0);
                }
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_great);
            };
            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "Ingredient/salt.png", target, delegate(){

                target.GetComponent<PourIngredient>().DoPourIngredient();
            }));
        }else if(tag == (int)IngredientTag.ePowder)
        {
            GameObject particle = Instantiate(Resources.Load("Prefab/PourFlour") as GameObject);
            particle.transform.SetParent(target.transform.parent, false);
            particle.GetComponent<Particle2DSystem>().sortingLayerName = "MakeFront";
            target.GetComponent<PourIngredient>().onPouring = delegate()
            {
                particle.transform.position = target.GetComponent<PourIngredient>().triggle.transform.position;
                particle.GetComponent<Particle2DSystem>().Play();
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_pour_flour);
                m_bowl.GetComponent<Container>().AddFood("Ingredient/inbowl/sugar1.png", m_bowMat, true, 3);
            };

            target.GetComponent<PourIngredient>().onPourFinish = delegate()
            {
                particle.GetComponent<Particle2DSystem>().Stop(false);
                m_addCount++;
                if (m_addCount == 3)
                {
                    FinishAddIngredient(0);
                }
            };

            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "Ingredient/powder0.png", target, delegate(){
                target.GetComponent<PourIngredient>().DoPourIngredient();
            }));
        }
        else if (tag == (int)IngredientTag.eFloorSpoon)
        {
            GameObject particle = Instantiate(Resources.Load("Prefab/PourFlour") as GameObject);
            particle.transform.SetParent(target.transform.parent, false);
            particle.GetComponent<Particle2DSystem>().sortingLayerName = "MakeFront";
            target.GetComponent<PourIngredient>().onPouring = delegate()
            {
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_pour_flour);
                particle.transform.position = target.GetComponent<PourIngredient>().triggle.transform.position;
                particle.GetComponent<Particle2DSystem>().Play();
                m_flourSpoon.GetComponent<Container>().PourFood(true,2.5f);

                // The sieve image follows the spoonful: m_addCount 3, 4 and 5 pick index 0, 1 and
                // 2, giving sieve_flour4, 2 and 1. The first spoonful also adds sieve_flour5 just
                // before it.
                int[] fileNumbers = new int[3] { 4, 2, 1 };
                if (m_addCount == 3)
                {
                    Debug.Log("==============================m_addCount==="+m_addCount);
                    m_sieve.GetComponent<Container>().AddFood("Ingredient/inbowl/sieve_flour5.png",null,true,1f);
                }
                m_sieve.GetComponent<Container>().AddFood("Ingredient/inbowl/sieve_flour" + fileNumbers[m_addCount - 3] + ".png", null, true, 1f);
            };

            target.GetComponent<PourIngredient>().onPourFinish = delegate()
            {
                particle.GetComponent<Particle2DSystem>().Stop(false);
                m_addCount++;
                // After the third spoonful (m_addCount 6) the flour bag and spoon fade out and
                // sieving opens. Otherwise the spoon returns to its start and is refilled.
                if (m_addCount >= 6 )
                {
                    m_flour.GetComponent<UIEffect>().disAppear(true);
                    target.GetComponent<UIEffect>().disAppear(true);
                    FinishAddIngredient(1);
                    AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_sieve_flour);
                }
                else
                {
                    target.GetComponent<SpriteDrag>().BackPosition();
                    // The refill waits backDuring, the spoon's return time, so the flour image
                    // comes back once the spoon is in place.
                    Sequence sequence = DOTween.Sequence();
                    sequence.AppendInterval(target.GetComponent<SpriteDrag>().backDuring);
                    sequence.AppendCallback(()=>{
                        target.GetComponent<Container>().AddFood("Ingredient/flour_spoon1.png",null,false,3);
                    });
                }
            };

            target.GetComponent<PourIngredient>().DoPourIngredient();

        }else if(tag == (int)IngredientTag.eMixTollElectric)
        {

            // Picking one mixer hides the other icon. The real tool appears offset by (1,1) from
            // where the icon was dropped, and the icon is destroyed.
            m_mixToolNormalIcon.GetComponent<UIEffect>().disAppear(true);
            m_mixToolElectric.SetActive(true);
            m_mixTool = m_mixToolElectric;
            m_mixTool.transform.position = target.transform.position + new Vector3(1, 1);
            target.SetActive(false);
            Destroy(target);
        }
        else if (tag == (int)IngredientTag.eMixToolNormal)
        {
            m_mixToolElectricIcon.GetComponent<UIEffect>().disAppear(true);
            m_mixToolNormal.SetActive(true);
            m_mixTool = m_mixToolNormal;
            m_mixTool.transform.position = target.transform.position + new Vector3(1, 1);
            target.SetActive(false);
            Destroy(target);
        }

        // Setup shared by both mixers: hover events on the tool drive the mixing, and MixMananger
        // is pointed at the bowl's food layers.
        if(tag == (int)IngredientTag.eMixTollElectric || tag == (int)IngredientTag.eMixToolNormal)
        {
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_click_button);
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_great_choice);
            CollisionSpriteTool collisionTool = m_mixTool.GetComponent<CollisionSpriteTool>();
            collisionTool.m_onHoverCollisions += OnToolHoverCollision;
            collisionTool.m_onHoverOutCollisions += OnToolHoverOutCollision;
            m_mixTool.GetComponent<SpriteDrag>().OnEndDragAction +=OnSpriteDragToolEnd;

            MixMananger.Instance.Reset();
            MixMananger.Instance.m_mixture = m_bowl.GetComponent<Container>().foodRoot;
            MixMananger.Instance.m_mixStartIndex = 0;
            // Mixing runs 4 steps at speed 200, so full progress is 4*200 = 800 units (see
            // OnToolHoverCollision). The batter images use the flavor number, e.g. m_flavorIndex 2
            // gives the prefix "cupcake/batter/3_".
            MixMananger.Instance.m_mixNumbs = 4;
            MixMananger.Instance.m_mixSpeed = 200;
            MixMananger.Instance.m_mixRotateSpeed= 0;
            MixMananger.Instance.m_mixPath = "cupcake/batter/" + (m_flavorIndex + 1) + "_";
            MixMananger.Instance.m_material = m_bowMat;

            // MixMananger's finish and the progress bar's finish both call OnFinish, and its flag
            // stops the next step from running twice.
            MixMananger.Instance.onMixFinishEvent = delegate()
            {
                Debug.Log("========mix finished =======");
                OnFinish();
            };

            MixMananger.Instance.onMixCallbackEvent = delegate(int step)
            {
                if(step == 2)
                {
                    AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_keep_stir_smooth);
                }
            };

            m_progress.GetComponent<Progress>().onProgressFinishCallback = delegate()
            {
                Debug.Log("========mix finished =======");
                OnFinish();
            };
            m_progress.SetActive(true);
             
            m_progress.GetComponent<UIEffect>().show();
        }
    }

    /// <summary>
    /// Raises the dragged sprite and its container layers to "Tool" so it draws above the scene.
    /// For mixer icons, RewardManager.Requeset is called first when that component exists, and a
    /// true result sends the icon back to its start.
    /// </summary>
    public void OnDragBegin(SpriteDrag go)
    {
        go.GetComponent<SpriteRenderer>().sortingLayerName = "Tool";
        Container container = go.GetComponent<Container>();
        if (container != null)
        {
            container.SetSortLayer("Tool");
        }
        int tag = go.GetComponent<BaseObject>().tag;
        if (tag == (int)IngredientTag.eMixToolNormal || tag == (int)IngredientTag.eMixTollElectric)
        {
            RewardManager m = this.gameObject.GetComponent<RewardManager>();
            if (m != null)
            {
                bool b = m.Requeset(go.gameObject, go.GetComponent<BaseObject>().tag);
                Debug.Log("======request===" + b);
                if (b)
                {
                    go.GetComponent<SpriteDrag>().BackPosition();
                    return;
                }
            }
        }
    }

    public void OnDragEnd(SpriteDrag go)
    {
        // PrependInterval puts the backDuring delay ahead of the callback, so the sprite stays on
        // top while it travels back and drops to "Default" only once it is there.
        Sequence sequence = DOTween.Sequence();
        sequence.AppendCallback(delegate()
        {
            go.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
            Container container = go.GetComponent<Container>();
            if (container != null)
            {
                container.SetSortLayer("Default");
            }
        });
        sequence.PrependInterval(go.backDuring);

        // Releasing any drag also stops the stir sound.
        AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_liquid_mix);
    }

    /// <summary>
    /// Each hover contact advances mixing and sets the bar to the current count over the total.
    /// With 4 steps at speed 200 the total is 800, so a count of 200 shows 25%. totalMove is a
    /// float, so the division is not truncated.
    /// </summary>
    public void OnToolHoverCollision(Collider2D col)
    {
        AudioManager.Instance.PlayMusic(SoundConifgs.Sound_liquid_mix, 1f, true);
        MixMananger.Instance.DoMix(true);
        float totalMove = (MixMananger.Instance.m_mixNumbs * MixMananger.Instance.m_mixSpeed);
        m_progress.GetComponent<Progress>().UpdateManualPercent(100f * (MixMananger.Instance.mixCurrentCount / totalMove));
    }

    public void OnToolHoverOutCollision(Collider2D col)
    {
        // Only the sound stops here; mix progress is not touched.
        AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_liquid_mix);
    }
     
    public void OnSpriteDragToolEnd(SpriteDrag drag)
    {   
    	Debug.Log("========OnSpriteDragToolEnd =======");
        GameObject go = drag.gameObject;
        int tag = go.GetComponent<BaseObject>().tag;
    

        // Only the electric mixer has a stick animation to stop on release; both mixers stop the
        // stir sound.
        if(tag == (int)IngredientTag.eMixTollElectric)
        {
            m_mixTool.GetComponent<Agitator>().StopStickAnimation();
        }
        AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_liquid_mix);
    }

    /// <summary>
    /// Tap path for sieving; shaking reaches the same method through Update.
    /// </summary>
    public void OnSieveClick()
    {
        SieveFlour();
    }

    /// <summary>
    /// Touch and accelerometer input stay off during the two-second shake so it can't start again.
    /// The end callback counts the shake, then either turns input back on for the next shake or, at
    /// three shakes, opens the flavor stage.
    /// </summary>
    void SieveFlour()
    {
        GuideManager.Instance.RemoveAllGuides();
        m_sieve.GetComponent<SpriteTouch>().enabled = false;
        m_accEnable = false;
        AudioManager.Instance.PlayMusic(SoundConifgs.Sound_shake, 1f, true);

        m_sieve.GetComponent<SpriteTouch>().enabled = false;

        m_sieve.GetComponent<Container>().PourFoodLastLayer(1.6f);

        int[] fileNumbers = new int[3] { 4, 2, 1 };
        // The bowl layer runs through the same three files in reverse: sieve counts 0, 1, 2 pick
        // fileNumbers[2], [1], [0], i.e. sieve_flour1, 2, 4. m_sieveCount must stay below 3 here or the
        // index goes negative; the callback disables further sieving once it reaches 3.
        m_bowl.GetComponent<Container>().AddFood("Ingredient/inbowl/sieve_flour" + fileNumbers[2-m_sieveCount] + ".png", null, true, 1f);
        m_sieve.GetComponent<FlourFall>().ShowAnimation();
        Sequence sequence = DOTween.Sequence();
        // DOTween shake for 2 seconds with strength 0.5, 5 vibrations, no randomness and fade-out;
        // the callback appended after it runs only when the shake has ended.
        sequence.Append(m_sieve.transform.DOShakePosition(2, 0.5f, 5, 0, false, true));
        sequence.AppendCallback(()=>{
            m_sieveCount++;
            m_sieve.GetComponent<FlourFall>().StopAnimation();
            AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_shake);
            if(m_sieveCount >= 3){
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_good_job);
                m_sieve.GetComponent<UIEffect>().disAppear(true);
                FinishAddIngredient(2);
            }
            else
            {
                GuideManager.Instance.ShowGuideDisplay("shake", m_sieve.transform.position+new Vector3(0,1), true, 0);
                m_sieve.GetComponent<SpriteTouch>().enabled = true;
                m_accEnable = true;
            }
        });
    }

    /// <summary>
    /// Tap path for pouring; tilting reaches PourFlavor through Update.
    /// </summary>
    public void OnFlavorBottleClick()
    {
        PourFlavor();
    }

    /// <summary>
    /// Locks the flavor list by turning the viewport Mask back on, disabling scrolling and fading
    /// the list out. The cap then moves to world point (0,10) over 0.6 seconds. Each pour tick adds
    /// a flavor layer to the bowl, and the end of the pour opens the mixer stage.
    /// </summary>
    void PourFlavor(){
        m_accEnable = false;
        m_flavorBottle.GetComponent<SpriteTouch>().enabled = false;
        GuideManager.Instance.RemoveAllGuides();
        m_flavorScrollView.transform.Find("Viewport").gameObject.GetComponent<Mask>().enabled = true;
        m_flavorScrollView.GetComponent<DragItemScrollViewController>().scrollEnable = false;
        m_flavorScrollView.GetComponent<UIEffect>().disAppear(true);
        Transform cap = m_flavorBottle.transform.Find("cap");
 
        if (cap)
        {
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_bottle_open);
            cap.DOMove(new Vector3(0, 10), 0.6f); 
        }
       
        GameObject particle = Instantiate(Resources.Load("Prefab/CornDrop") as GameObject);
        // The drop particle uses the chosen flavor's texture, e.g. index 1 loads Texture/flavor2.
        particle.GetComponent<Particle2DSystem>().configValues.texture = Resources.Load("Texture/flavor"+(m_flavorIndex+1)) as Texture2D;
        particle.transform.SetParent(m_flavorBottle.transform.parent,false);
        particle.GetComponent<Particle2DSystem>().sortingLayerName = "MakeFront";

        m_flavorBottle.GetComponent<PourIngredient>().onPouring = delegate()
        {
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_water_drop);
            particle.transform.position = m_flavorBottle.GetComponent<PourIngredient>().triggle.transform.position;
            particle.GetComponent<Particle2DSystem>().Play(); 
            m_bowl.GetComponent<Container>().AddFood("flavor/"+(m_flavorIndex+1)+".png",m_bowMat,true,3);
        };

        m_flavorBottle.GetComponent<PourIngredient>().onPourFinish = delegate()
        {
            particle.GetComponent<Particle2DSystem>().Stop(false);
            FinishAddIngredient(3);
        };

        m_flavorBottle.GetComponent<PourIngredient>().DoPourIngredient();
    }

 

    /// <summary>
    /// Opens the next stage. Step 0 shows the flour bag, spoon and sieve; 1 starts sieving by tap
    /// or shake; 2 shows the flavor list; 3 offers the mixers. Any other value does nothing.
    /// </summary>
    void FinishAddIngredient(int step)
    {
        if (step == 0)
        {
            
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide);
            m_flour.SetActive(true);
            m_flourSpoon.SetActive(true);
            m_sieve.SetActive(true);
            // The sieve can't be tapped until all three spoonfuls are in; step 1 turns touch on.
            m_sieve.GetComponent<SpriteTouch>().enabled = false;
            CollisionSpriteTool collision = m_flourSpoon.GetComponent<CollisionSpriteTool>();
            collision.DragActionTriggerEvent = OnDragActionTrigger;
            // The spoon gets the same drag handlers as the first ingredients; its tag sends it to
            // the spoon branch of OnDragActionTrigger.
            m_flourSpoon.GetComponent<SpriteDrag>().OnBeginDragAction += OnDragBegin;
            m_flourSpoon.GetComponent<SpriteDrag>().OnEndDragAction += OnDragEnd;
        }
        else if (step == 1)
        {
          
            GuideManager.Instance.ShowGuideDisplay("shake", m_sieve.transform.position + new Vector3(0, 1), true, 0);
            m_sieve.GetComponent<SpriteTouch>().enabled = true;
            // m_accStep is still 0 here, so Update reads shaking for the sieve.
            m_accEnable = true;
        }
        else if(step ==2)
        {
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_slide_sight);
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_dye_cake_mixture_fluorescent, 0.5f);
            ShowFlavorScrollView();
        }
        else if (step == 3)
        {
             AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide);
             ShowMixTool();
        }
    }

    /// <summary>
    /// Picking an item switches Update to tilt mode and loads that flavor's bottle and cap images
    /// onto m_flavorBottle. The item itself is hidden, and an item picked earlier is shown again
    /// and sent back to the list.
    /// </summary>
    void ShowFlavorScrollView()
    {
        m_flavorScrollView.SetActive(true);
        DragItemScrollViewController scrollVC = m_flavorScrollView.GetComponent<DragItemScrollViewController>();
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_bar_in);
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_dye_mixture_color, 0.5f);
        scrollVC.onDragActionTriggerEvent += delegate(GameObject go, Collider2D col)
        {
            GuideManager.Instance.ShowGuideDisplay("tilt", m_flavorBottle.transform.position + new Vector3(-1, 1), true, 0);
            m_accEnable = true;
            m_accStep = 1;

            m_flavorIndex = go.GetComponent<BaseObject>().tag;
            GameDatas.Instance.m_flavorIndex = m_flavorIndex;
            if (m_curFlavorBottle != null)
            {
                m_curFlavorBottle.SetActive(true);
                m_curFlavorBottle.transform.position = m_flavorBottle.transform.position;
                m_curFlavorBottle.GetComponent<UGUIDrag>().BackPosition();
            }
            go.transform.position = m_flavorBottle.transform.position;
            m_curFlavorBottle = go;
            GuideManager.Instance.RemoveGuideMove(-1);
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.GreateChoice());
            m_flavorBottle.SetActive(true);
            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,"flavor/"+(m_flavorIndex+1)+"_1.png",m_flavorBottle,null));
            Transform cap = m_flavorBottle.transform.Find("cap");
            if (cap)
            {
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "flavor/" + (m_flavorIndex + 1) + "_2.png", cap.gameObject, null));
                // The cap is moved to the local position of the bottle's "cappos" child each time
                // a flavor is picked.
                cap.transform.localPosition = m_flavorBottle.transform.Find("cappos").localPosition;
            }
            m_curFlavorBottle.SetActive(false);
        };

        // Random.Range with int arguments excludes the maximum, so index is 0 or 1. The guide then
        // shows item 1 or 2's image moving from the list to just above the bowl.
        int index = Random.Range(0, 2);
        string imagePath = scrollVC.m_pathPre + (index + 1) + scrollVC.m_pathSuf;
        GuideManager.Instance.LoadTexute(imagePath);
        scrollVC.onFinishShow += delegate()
        {
            GameObject item = scrollVC.GetItem(index);
            Vector3 from = item.transform.position;
            Vector3 to = m_bowl.transform.position + new Vector3(0, 0.5f);
            GuideManager.Instance.ShowGuideMove(imagePath, from, to, true, 0.5f, 0.6f, 1f);
        };
    }
  
    /// <summary>
    /// Both icons appear with dragging turned off, and each one's drag is enabled only when its
    /// show animation ends. They then get the same trigger and drag handlers as the ingredients.
    /// </summary>
    void ShowMixTool()
    {
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_try_automatic_mixer);
        m_mixCollider.SetActive(true);
        m_mixToolElectricIcon.SetActive(true);
        m_mixToolNormalIcon.SetActive(true);


        m_mixToolNormalIcon.GetComponent<SpriteDrag>().enabled = false;
        m_mixToolElectricIcon.GetComponent<SpriteDrag>().enabled = false;
        m_mixToolNormalIcon.GetComponent<UIEffect>().OnShowEnd += delegate()
        {
            m_mixToolNormalIcon.GetComponent<SpriteDrag>().enabled = true;
        };

        m_mixToolElectricIcon.GetComponent<UIEffect>().OnShowEnd += delegate()
        {
            m_mixToolElectricIcon.GetComponent<SpriteDrag>().enabled = true;
        };

        

        m_mixToolElectricIcon.GetComponent<CollisionSpriteTool>().DragActionTriggerEvent = OnDragActionTrigger;
        m_mixToolNormalIcon.GetComponent<CollisionSpriteTool>().DragActionTriggerEvent = OnDragActionTrigger;

        m_mixToolElectricIcon.GetComponent<SpriteDrag>().OnBeginDragAction += OnDragBegin;
        m_mixToolElectricIcon.GetComponent<SpriteDrag>().OnEndDragAction += OnDragEnd;
        m_mixToolNormalIcon.GetComponent<SpriteDrag>().OnBeginDragAction += OnDragBegin;
        m_mixToolNormalIcon.GetComponent<SpriteDrag>().OnEndDragAction += OnDragEnd;
    }
    /// <summary>
    /// Set by the first OnFinish call, so a later call from the other finish source returns early.
    /// </summary>
    bool finished = false;

    void OnFinish()
    {   
        if(finished) return;
        finished = true;
        m_progress.GetComponent<UIEffect>().disAppear(true);
        OnNextStep(1f, -1);
    }
}
