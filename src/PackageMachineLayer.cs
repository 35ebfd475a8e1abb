/*
 * Runs an assembly step where parts are dragged onto slots in a fixed order. Start hooks each
 * part's drag, hover and tween-back events to this layer, then blinks the guide on slot 0. A
 * release counts only while a part overlaps a collider and its tag equals m_addCount. An accepted
 * part flies into its slot, a particle burst plays and the guide moves to the next slot. After
 * three parts the layer calls OnNextStep(1).
 */
using DG.Tweening;
using UnityEngine;
public class PackageMachineLayer : BaseLayer
{

    public GameObject[] m_utils;
    public GameObject[] m_utilsPos;
  
   
    /// <summary>
    /// Number of parts placed so far. It is both the tag the next accepted part must carry and the
    /// index of the slot it fills.
    /// </summary>
    private int m_addCount=0;
    /// <summary>
    /// Shared by every part: any part's hover-in sets it and hover-out clears it, so OnEndTouch
    /// only sees whether the last hover event was an enter.
    /// </summary>
    private bool m_hover;

    protected override void Start()
    {
        base.Start();
        foreach (GameObject go in m_utils)
        {
            go.GetComponent<SpriteDrag>().OnBeginDragAction += OnBeginTouch;
            go.GetComponent<SpriteDrag>().OnEndDragAction += OnEndTouch;
            go.GetComponent<CollisionSpriteTool>().m_onHoverCollisions = OnHoverCollisions;
            go.GetComponent<CollisionSpriteTool>().m_onHoverOutCollisions = OnHoverOutCollisions;
            go.GetComponent<SpriteDrag>().OnTweenBackAction += OnBackPosition;
       
        }

        showGuid(0);
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_assemble_icecream_maker, 0.5f, 1f);
     
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Blinks the slot sprite twice (fade to 0.6 alpha in 0.3 s, hold 1 s, fade out, hold 1 s),
    /// pauses 3 s and repeats forever, so each cycle lasts 7.2 s; the "tip" id is what RemoveGuide
    /// kills.
    /// </summary>
    private void showGuid(int index)
    {
      
        GameObject go = m_utilsPos[index];
        go.GetComponent<SpriteRenderer>().enabled = true;

        var seq = DOTween.Sequence();

        seq.Append(go.GetComponent<SpriteRenderer>().DOFade(0.6f, 0.3f));
        seq.AppendInterval(1);
        seq.Append(go.GetComponent<SpriteRenderer>().DOFade(0f, 0.3f));
        seq.AppendInterval(1);
        seq.Append(go.GetComponent<SpriteRenderer>().DOFade(0.6f, 0.3f));
        seq.AppendInterval(1);
        seq.Append(go.GetComponent<SpriteRenderer>().DOFade(0f, 0.3f));

        seq.AppendInterval(3);

        seq.SetId("tip");
        seq.SetLoops(-1);
    }
    private void RemoveGuide(int index)
    {
        // Killing by id stops every tween tagged "tip", not only this slot's.
        DOTween.Kill("tip");
        m_utilsPos[index].SetActive(false);
   
    }
   
    private void OnBackPosition(SpriteDrag go)
    {
        // Restores the default sort layer that OnBeginTouch raised to "Tool" for the drag.
        go.gameObject.GetComponent<SortLayerManager>().SetSortLayer("Default");
    }
   


    private void OnHoverCollisions(Collider2D col)
    {
        
        m_hover = true;
        
    }

    private void OnHoverOutCollisions(Collider2D col)
    {
        m_hover = false;

    }

    void OnBeginTouch(SpriteDrag go)
    {
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_drag_corn,0, 1);

        go.gameObject.GetComponent<SortLayerManager>().SetSortLayer("Tool");
    }
    void OnEndTouch(SpriteDrag go)
    {
    bool accepted = false;
      
        if (m_hover)
        {
             Debug.LogWarning("==============1");
            int tag = go.GetComponent<BaseObject>().tag;

            // Parts must go in tag order 0, 1, 2; any other tag is refused even when over a
            // collider.
            if (m_addCount == tag)
            {
                Debug.LogWarning("==============2");
                accepted = true;
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_magic_effect,0, 1);
                // With drag and collision off, a placed part can no longer be picked up or change
                // m_hover.
                go.GetComponent<SpriteDrag>().enabled = false;
                go.GetComponent<CollisionSpriteTool>().enabled = false;

                var seq = DOTween.Sequence();
                seq.Append(go.transform.DOMove(m_utilsPos[m_addCount].transform.position+new Vector3(0,1,0), 0.5f));
                seq.AppendCallback(() =>
                {
                    go.gameObject.GetComponent<SortLayerManager>().SetSortLayer("Default");
                });
                // The 0.5 s spin of three full turns (-1080°) runs joined with a 0.8 s drop from
                // one unit above the slot, so this step takes 0.8 s.
                seq.Append(go.gameObject.transform.DORotate(new Vector3(0, 0, -360f * 3), 0.5f));
                seq.Join(go.transform.DOMove(m_utilsPos[m_addCount].transform.position, 0.8f));

                seq.AppendCallback(() =>
               {
                   // Runs before the increment, so it hides the slot that was just filled.
                   RemoveGuide(m_addCount);



                   m_addCount++;

                   // Reuses a child named "DecParticle" if one exists, otherwise loads the
                   // "Prefab/Dec" prefab and parents it to this layer.
                   Transform tf = transform.Find("DecParticle");
                   GameObject decParticle;
                   if (tf)
                   {
                       decParticle = tf.gameObject;
                   }
                   else
                   {
                       decParticle = Instantiate(Resources.Load("Prefab/Dec") as GameObject);
                       decParticle.transform.SetParent(transform);
                   }
                   decParticle.GetComponent<Particle2DSystem>().sortingLayerName = "UI";
                   decParticle.GetComponent<Particle2DSystem>().transform.position = go.transform.position;
                   decParticle.GetComponent<Particle2DSystem>().Play();
                  


                   if (m_addCount >= 3)
                   {

                       // Expects m_utils to hold at least six entries; indices 3 to 5 disappear
                       // once three parts are in.
                       for (int i = 3; i < 6; i++)
                       {
                           m_utils[i].GetComponent<UIEffect>().disAppear(true);
                       }

                       AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_icecream_maker_ready, 0, 1);
                      
                      



                      OnNextStep(1);
                   }
                   else
                   {
                       showGuid(m_addCount);
                   }


               });

            }
        }
        // Every release that is not accepted plays the hit sound, including one made away from any
        // collider.
        if (!accepted)
        {
            Debug.LogWarning("==============3");
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_hit, 0, 1);
        }
    }
}
