/*
 * Models a freezer with a sliding door, an on/off switch and overlay sprites that show ice forming
 * and then spoiling. It reports progress through onFreezeState and onDoorState. The first switch
 * press calls DoFreeze, which fades in the frost glass and then raises FreezeOk. The owner then
 * calls DoFreezeBad, whose timed sequence raises FreezeBad unless a second press raises FreezeStop
 * and the owner calls StopFreeze first. Reset restores the overlays and the switch for a new
 * attempt.
 */
using DG.Tweening;
using UnityEngine;
/// <summary>
/// 冰箱
/// </summary>
public class Freezer : MonoBehaviour
{
    public GameObject m_door;
    public GameObject m_badIce;
    public GameObject m_glass;
    public GameObject m_glass2;
    public GameObject m_switch;
    private bool m_doorOpen;
    private bool m_switchOn;
    /// <summary>
    /// True while an animated door move runs, so OnDoorMoveEnd ignores drags that end during it.
    /// </summary>
    private bool m_doorIsAnimaion;
    public enum FreezeState
    {
        /// <summary>
        /// Freezing and FreezeNormal share FreezeStart's value, so any check against FreezeStart
        /// matches them too.
        /// </summary>
        FreezeStart, FreezeOk, FreezeStop, FreezeBad, Freezing = FreezeStart, FreezeNormal = FreezeStart
    }
    public delegate void VoidDelegate(FreezeState state);
    public VoidDelegate onFreezeState;

    public delegate void VoidDelegateDoor(bool open);
    public VoidDelegateDoor onDoorState;

    //冰冻时间7s
    public float m_freezeDuration=7;

    //冰冻OK，这时候按关闭按钮结束冰冻

    public float m_freezeOKDuration=4;

    //进度条走完到冰冻坏掉5秒

    public float m_freezeBadDuration=5;
    // Use this for initialization
    void Start()
    {
        SetSwitchEnable(false);
    }
    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Moves the door relative to where it is now, 3 units up to open or down to close, so open and
    /// close calls must alternate to keep the door in place. Only the animated branches raise
    /// onDoorState, once the 0.5 s slide has finished.
    /// </summary>
    public void OpenDoor(bool open = true, bool animation = false)
    {
        m_doorOpen = open;
        Debug.Log("======set door state ==="+open);
        float distance = 3;
        if (open == true)
        {
            if (animation)
            {
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_open_close_door, 0, 1);
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_good_job, 0.5f, 1);
                m_doorIsAnimaion = true;
                Sequence sequnce= DOTween.Sequence();
               sequnce.Append( m_door.transform.DOLocalMoveY(m_door.transform.localPosition.y + distance, 0.5f));
               sequnce.AppendCallback(()=>{
 if(onDoorState!=null){
                    onDoorState(m_doorOpen);
                }
                m_doorIsAnimaion=false;
               });
            }
            else
            {
                m_door.transform.localPosition += new Vector3(0, distance, 0);
            }
        }
        else
        {
            if (animation)
            {
                 AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_open_close_door, 0, 1);
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_good_job,0.5f,1);
                 m_doorIsAnimaion=true;
                Sequence sequnce= DOTween.Sequence();
               sequnce.Append( m_door.transform.DOLocalMoveY(m_door.transform.localPosition.y - distance, 0.5f));
               sequnce.AppendCallback(()=>{
                if(onDoorState!=null){
                    onDoorState(m_doorOpen);
                }
                m_doorIsAnimaion=false;
               });
            }
            else
            {
                m_door.transform.localPosition -= new Vector3(0, distance, 0);
            }
        }
    }

    //开关开启能够被点击
    public void SetSwitchEnable(bool enable=true){
        Debug.Log("==========SetSwitchEnable======"+enable);
        // The touch handler and the collider are switched together.
        m_switch.GetComponent<SpriteTouch>().enabled=enable;
        m_switch.GetComponent<BoxCollider2D>().enabled=enable;
    }
     //门开启能够被点击
     public void SetDoorEnable(bool enable=true){
        m_door.GetComponent<SpriteTouch>().enabled=enable;
        m_door.GetComponent<BoxCollider2D>().enabled=enable;
    }
    //点击开关
    public void OnSwitchClick(){
        Debug.Log("==========OnSwitchClick======");
        // Every press disables the switch, so each later press needs a new SetSwitchEnable from
        // the owner. The first press starts freezing and shows the off image. The next press
        // raises FreezeStop and shows the on image again.
        SetSwitchEnable(false);
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_press_keyboard, 0, 1);
        m_switchOn=!m_switchOn;
        if(m_switchOn){
            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,"tool/freezer/ice_off.png",m_switch));
            DoFreeze();
        }else{
           
            if(onFreezeState!=null){
                 onFreezeState(FreezeState.FreezeStop);
            }
             StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,"tool/freezer/ice_on.png",m_switch));
           
        }
    }
    public void OnDoorMoveEnd(){
        Debug.Log("==========OnDoorMoveEnd======");
        // If no animation is running, the door is locked and slides closed, which raises
        // onDoorState(false).
        if(!m_doorIsAnimaion){
              SetDoorEnable (false);
            OpenDoor(false,true);
        }
    }
    public void DoFreeze()
    {
        Debug.Log("==============onStartFreeze===");
        AudioManager.Instance.PlayMusic(SoundConifgs.Sound_freezer_running, 1, true);
        if(onFreezeState!=null){
            onFreezeState(FreezeState.FreezeStart);
        }
      Sequence sequnce=  DOTween.Sequence();
      // The frost glass fades to opaque over m_freezeDuration, 7 s by default, and then FreezeOk
      // is raised with a ding.
      sequnce.Append(m_glass.GetComponent<SpriteRenderer>().DOFade(1, m_freezeDuration));
      sequnce.AppendCallback(()=>{
             AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_ding, 0, 1);
                if(onFreezeState!=null){
            onFreezeState(FreezeState.FreezeOk);
        }
      });
       
    }
    public void DoFreezeBad()
    {
        Debug.Log("==============DoFreezeBad===");
      AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_ice_craking,m_freezeOKDuration, 1);
        Color color = Color.white;
        color.a = 0;
        m_glass2.GetComponent<SpriteRenderer>().color = color;
        m_badIce.GetComponent<SpriteRenderer>().color = color;
        // glass2 fades in over the OK window plus the spoil time, 9 s with the defaults, while the
        // bad ice waits for the 4 s OK window and then fades over 5 s. These ids are what
        // StopFreeze pauses.
        m_glass2.GetComponent<SpriteRenderer>().DOFade(1, m_freezeBadDuration+m_freezeOKDuration).SetId("glass2").SetEase(Ease.Linear);
        m_badIce.GetComponent<SpriteRenderer>().DOFade(1, m_freezeBadDuration).SetDelay(m_freezeOKDuration).SetId("m_badIce").SetEase(Ease.Linear);
        Sequence seq = DOTween.Sequence();
        seq.SetId("FreezeBad");
        // FreezeBad is raised at the end of the OK window plus the spoil time, 16 s after the
        // switch press with the defaults 7 + 4 + 5.
        seq.PrependInterval(m_freezeOKDuration);
        seq.AppendCallback(()=>{
             AudioManager.Instance.PlayMusic(SoundConifgs.Sound_alarm_warning, 1, true);
        });
        seq.AppendInterval(m_freezeBadDuration);
        seq.AppendCallback(()=>{
            if(onFreezeState!=null){
                onFreezeState(FreezeState.FreezeBad);
            }
             AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_alarm_warning);
               AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_freezer_running);
        });
    }

   
    /// <summary>
    /// 停止冰冻
    /// </summary>
    public void StopFreeze()
    {
        AudioManager.Instance.StopSoundEffectByPath(SoundConifgs.Sound_ice_craking);
       AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_freezer_running);
        AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_alarm_warning);
        // Pausing by id stops the spoil fades and the sequence, so FreezeBad is not raised after a
        // timely switch-off.
        DOTween.Pause("glass2");
        DOTween.Pause("m_badIce");
        DOTween.Pause("FreezeBad");
    }

    public void Reset(){
        // Hides all three overlays and returns the switch to off and not pressable, with the on
        // image. Only the m_doorOpen flag is cleared; the door itself is not moved.
        Color color = Color.white;
        color.a = 0;
        m_glass.GetComponent<SpriteRenderer>().color = color;
        m_glass2.GetComponent<SpriteRenderer>().color = color;
        m_badIce.GetComponent<SpriteRenderer>().color = color;
        m_switchOn=false;
        SetSwitchEnable(false);
        m_doorOpen=false;
        m_doorIsAnimaion=false;
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,"tool/freezer/ice_on.png",m_switch));
    }

}
