/*
 * Runs the decorating step: two draggable tools, a sprinkle and a spice, pour onto the box when
 * dropped on it. OnEnable, which Unity runs before Start, reads the flavor so that Start can fill
 * the box with the matching sprite. Each finished pour hides its tool and raises m_addCount, and
 * the second finish moves to the next step. The drag callbacks switch the tool's sorting layer to
 * Tool while it is held, MakeBack when it is released and Make while it pours.
 */
using UnityEngine;

public class DecCreamLayer : BaseLayer
{
    public GameObject m_box;
    public GameObject m_sprinkle;
    public GameObject m_spice;
    private int m_flavorIndex;

    private int m_addCount;

    protected override void Start()
    {
        base.Start();

        m_sprinkle.GetComponent<CollisionSpriteTool>().DragActionTriggerEvent = DragActionTriggerEvent;
        m_sprinkle.GetComponent<SpriteDrag>().OnBeginDragAction += OnBeginDragAction;
        m_sprinkle.GetComponent<SpriteDrag>().OnEndDragAction += OnEndDragAction;

        m_spice.GetComponent<CollisionSpriteTool>().DragActionTriggerEvent = DragActionTriggerEvent;
        m_spice.GetComponent<SpriteDrag>().OnBeginDragAction += OnBeginDragAction;
        m_spice.GetComponent<SpriteDrag>().OnEndDragAction += OnEndDragAction;

        m_box.GetComponent<Container>().AddFront(Resources.Load("Texture/7/box_up") as Texture2D, "front", new Vector3(0, -0.8f, 0));
        // The zero-based flavor maps to a file name starting at 1, so flavor 2 loads
        // "icecream/box/3.png".
        m_box.GetComponent<Container>().AddFood("icecream/box/" + (m_flavorIndex + 1) + ".png", null, false, 3f);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        // The counter is cleared each time the layer is enabled, so two new finished pours are
        // needed.
        m_addCount = 0;

        m_sprinkle.SetActive(true);
        m_spice.SetActive(true);

        m_sprinkle.GetComponent<UIEffect>().show();
        m_spice.GetComponent<UIEffect>().show();

        m_flavorIndex = GameDatas.Instance.m_flavorIndex;
    }

    void Redo()
    {
        m_addCount = 0;
        m_box.GetComponent<Container>().PourFood(true, 0f);
        // A tool that has poured sits hidden on the box; both come back to their places.
        m_sprinkle.GetComponent<SpriteDrag>().BackPosition();
        m_spice.GetComponent<SpriteDrag>().BackPosition();
        m_sprinkle.GetComponent<UIEffect>().show();
        m_spice.GetComponent<UIEffect>().show();
    }

    void OnBeginDragAction(SpriteDrag go)
    {
        go.gameObject.GetComponent<SortLayerManager>().SetSortLayer("Tool");
    }

    void OnEndDragAction(SpriteDrag go)
    {
        go.gameObject.GetComponent<SortLayerManager>().SetSortLayer("MakeBack");
    }

    void DragActionTriggerEvent(SpriteDrag go, CollisionSpriteTool tool)
    {
        // The isPouring flag is static, so only one pour runs at a time across all PourIngredient
        // objects; a tool dropped during a pour goes back and returns to MakeBack.
        if(PourIngredient.isPouring)
        {
            go.BackPosition();
            go.gameObject.GetComponent<SortLayerManager>().SetSortLayer("MakeBack");
            return;
        }
        GameObject bottle = go.gameObject;
        int index = bottle.GetComponent<BaseObject>().tag;
        PourIngredient bottlePI = bottle.GetComponent<PourIngredient>();
        go.gameObject.GetComponent<SortLayerManager>().SetSortLayer("Make");

        bottlePI.onPouring = () =>
        {
            AudioManager.Instance.PlayMusic(SoundConifgs.Sound_pouring_sauce);
            // Tag 0 adds one sprinkle sprite; any other tag adds two spice sprites, one unit to
            // the left and one to the right.
            if (index == 0)
            {
                m_box.GetComponent<Container>().AddFood("icecream/dec/sprinkle.png", null, true, 2f);
            }
            else
            {
                m_box.GetComponent<Container>().AddFood("icecream/dec/spice_box.png", null, true, 2f, new Vector3(-1, 0, 0));
                m_box.GetComponent<Container>().AddFood("icecream/dec/spice_box.png", null, true, 2f, new Vector3(1, 0, 0));
            }
        };

        bottlePI.onPourFinish = () =>
        {
            AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_pouring_sauce);
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_good_job);
            bottle.GetComponent<UIEffect>().disAppear(true);
            m_addCount++;
            // Any two finished pours advance the layer, for example one from each tool.
            if (m_addCount >= 2)
            {
                OnNextStep();
            }
        };

        bottlePI.DoPourIngredient();
    }
}
