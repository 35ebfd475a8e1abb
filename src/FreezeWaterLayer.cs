/*
 * Runs the freezing step for the chosen mold. It fills the mold with four water images, opens the
 * freezer, and then reacts to freezer events by updating guides, the progress bar and the mold
 * contents. Closing the door enables the switch, and switching on starts freezing. Switching off
 * during the OK window ends the step. Letting the ice spoil hides everything, and the disappear
 * callback refills the mold and reopens the freezer for another try.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class FreezeWaterLayer : BaseLayer
{

    public GameObject m_freezer;
    public GameObject m_model;  
    public GameObject m_progress;
    private int m_flavorIndex;
    private int m_modelIndex;
    protected override void Start()
    {
        base.Start();
     
        // The shape index picks the mold, water and ice images, all 1-based: shape 0 uses
        // "mode1.png" and "water1_1.png" to "water1_4.png".
        m_modelIndex = GameDatas.Instance.m_shapeIndex;
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "tool/module/mode" + (m_modelIndex + 1) + ".png", m_model));
        for (int i = 0; i < 4; i++)
        {
            m_model.GetComponent<Container>().AddFood("tool/module/water" + (m_modelIndex + 1) + "_" + (i + 1) + ".png", null, false);
        }
        Freezer freezer = m_freezer.GetComponent<Freezer>();
        // Opened without animation, so no onDoorState is raised for this call.
        freezer.OpenDoor();
        freezer.onDoorState = (open)=>{
            if(open){
                
            }else{
                 // The player has closed the door, so point at the switch and let it be pressed.
                 GuideManager.Instance.RemoveAllGuides();
                 GuideManager.Instance.ShowGuideTouch(freezer.m_switch.transform.position);
                 freezer.SetSwitchEnable(true);
            }
        };
     
        m_freezer.GetComponent<UIEffect>().OnShowEnd+=()=>{
              GuideManager.Instance.ShowGuideTouch(m_freezer.transform.position+new Vector3(0,2,0));
        };
        m_freezer.GetComponent<UIEffect>().OnDisAppearEnd+=()=>{
             // After a spoiled freeze, the mold is refilled with water and the freezer is cleared,
             // reopened and made draggable again before both reappear.
             Container container = m_model.GetComponent<Container>();
             container.Reset();
       for (int i = 0; i < 4; i++)
        {
            container.AddFood("tool/module/water" + (m_modelIndex + 1) + "_" + (i + 1) + ".png", null, false);
        }
        m_freezer.GetComponent<Freezer>().Reset();
        m_freezer.GetComponent<Freezer>().OpenDoor();
        m_freezer.GetComponent<Freezer>().SetDoorEnable();
        m_freezer.GetComponent<UIEffect>().show();
        m_model.GetComponent<UIEffect>().show();
        };
        m_progress.GetComponent<UIEffect>().OnDisAppearEnd+=()=>{
               m_progress.GetComponent<Progress>().Reset();
        };
        freezer.onFreezeState = (state) =>
        {
            if (state == Freezer.FreezeState.FreezeStart)
            {
                GuideManager.Instance.RemoveAllGuides();
                m_progress.SetActive(true);
                m_progress.GetComponent<UIEffect>().show();
                Progress progress = m_progress.GetComponent<Progress>();
                // The bar reaches 70 over the same duration that Freezer.DoFreeze uses to fade in
                // the frost glass.
                progress.UpdatePercent(70,freezer.m_freezeDuration);
                Container container = m_model.GetComponent<Container>();
                // Water is poured out while four ice images are added, so the mold turns from
                // water to ice.
                container.PourFood(true, 5f);
                for (int i = 0; i < 4; i++)
                {
                    m_model.GetComponent<Container>().AddFood("tool/module/ice" + (m_modelIndex + 1) + "_" + (i + 1) + ".png", null, true, 4);
                }
            }
            else if (state == Freezer.FreezeState.FreezeOk)
            {
                //finish ok
                Progress progress = m_progress.GetComponent<Progress>();
                // The last 30 percent spans the OK window plus the spoil time, 4 + 5 = 9 s with
                // the defaults, so a full bar coincides with FreezeBad.
                progress.UpdatePercent(100, freezer.m_freezeBadDuration+freezer.m_freezeOKDuration);
                freezer.DoFreezeBad();
                GuideManager.Instance.RemoveAllGuides();
                GuideManager.Instance.ShowGuideTouch(freezer.m_switch.transform.position);
                freezer.SetSwitchEnable(true);
                //获取坏掉的时间，根据这个时间计算自动点击关掉的时间, 
                Sequence tween=DOTween.Sequence();
                // The switch can only be pressed during the OK window; after that, FreezeBad
                // follows.
                tween.PrependInterval(freezer.m_freezeOKDuration);
                tween.AppendCallback(()=>{
                     freezer.SetSwitchEnable(false);
                     GuideManager.Instance.RemoveAllGuides();
                });

            }
            else if (state == Freezer.FreezeState.FreezeStop)
            {
                Debug.Log("=============FreezeStop======");
                 GuideManager.Instance.RemoveAllGuides();
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_well_done,0,1);
                Progress progress = m_progress.GetComponent<Progress>();
                progress.StopUpdate();
                //停掉进度条
                freezer.StopFreeze();
                //本层结束
                Sequence sequnce = DOTween.Sequence();
                // Half a second after the stop, the bar hides and the door opens. One second later
                // the mold slides to (0, -3.2) and scales to 1 over 0.5 s, and then the next step
                // begins.
                sequnce.PrependInterval(0.5f);
                sequnce.AppendCallback(() =>
                {
                    m_progress.GetComponent<UIEffect>().disAppear(true);
                    m_freezer.GetComponent<Freezer>().OpenDoor(true, true);
                });
                sequnce.AppendInterval(1);
                sequnce.Append(m_model.transform.DOLocalMove(new Vector3(0, -3.2f, 0), 0.5f));
                sequnce.Join(m_model.transform.DOScale(new Vector3(1, 1, 1), 0.5f));
                sequnce.AppendCallback(() =>
                {
                    m_progress.GetComponent<UIEffect>().disAppear(true);
                    OnNextStep(0.5f);
                });
            }
            else if (state == Freezer.FreezeState.FreezeBad)
            {
                //彻底失败, 所有的动画结束
                m_freezer.GetComponent<UIEffect>().disAppear(true);
                m_model.GetComponent<UIEffect>().disAppear(true);
                m_progress.GetComponent<UIEffect>().disAppear(true);
            }
        };
    }
    void Update()
    {

    }
}
