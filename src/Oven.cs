/*
 * Runs an oven with an animated door, a dial frame and a baking step. Start forwards the frame's
 * completion callback to this oven's onFrameOK and turns touch off. A click toggles the door, and
 * DoBake swaps the oven image around a timed wait before raising onBakeOK.
 */
using UnityEngine;
using DG.Tweening;

public class Oven : MonoBehaviour {

    public GameObject m_body;
    public GameObject m_door;
    public GameObject m_frame;

    public delegate void VoidDelegate();
    public delegate void VoidDelegateDoor(bool open);
    public VoidDelegate onFrameOK;
    public VoidDelegate onBakeOK;
    public VoidDelegateDoor onDoorState;

    /// <summary>
    /// Starts true, so the first click closes the door.
    /// </summary>
    private bool m_doorOpen = true;
	
	void Start () {
        m_frame.GetComponent<OvenFrame>().onFrameOK = () => 
        {
            if (onFrameOK != null)
            {
                onFrameOK.Invoke();
            }
        };
        SetOvenTouchEnable(false);
    }

	// Update is called once per frame
	void Update () {
		
	}

    public void ShowFrame(bool show = true)
    {
        m_frame.GetComponent<OvenFrame>().ShowFrame(show);
    }

    public void OpenDoor(bool open = true)
    {
        m_doorOpen = open;
        Debug.Log("======set door state ==="+open);

        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_open_close_door);
        AnimationHelp helper = m_door.GetComponent<AnimationHelp>();
        if (open)
        {
            // Plays door frames 1 to 4 to open; closing plays them from 4 to 1.
            helper.SetAnimationList("tool/oven/door", 1, 4, true);    
            helper.PlayAnimation();
            // This callback is replaced by the one assigned after the if, so it never runs; that
            // one puts the door back to order 0 once it is open.
            helper.finishCallback = () =>
            {
                gameObject.GetComponentInChildren<SpriteRenderer>().sortingOrder = 0;
            };
        }
        else
        {
            // The door is drawn at order 10 while it closes. Only an opening puts it back to 0, so
            // a closed door keeps order 10.
            m_door.GetComponentInChildren<SpriteRenderer>().sortingOrder = 10;
            helper.SetAnimationList("tool/oven/door", 4, 1, true);
            helper.PlayAnimation();
        }
        // Runs when the door animation ends: it reports the new state through onDoorState and
        // plays a voice line.
        helper.finishCallback = () =>
        {
            if (open)
            {
                m_door.GetComponentInChildren<SpriteRenderer>().sortingOrder = 0;
            }
            if (onDoorState != null)
            {
                onDoorState.Invoke(open);
            }
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_great);
        };
    }

    public void DoBake(float dt)
    {
        AudioManager.Instance.PlayMusic(SoundConifgs.Sound_freezer_running, 1f, true);
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "tool/oven/oven1.png", gameObject));
        m_frame.GetComponent<OvenFrame>().DoBakeAnimation(dt);
        var seq = DOTween.Sequence();
        // The dial pointers turn back over the same dt. Once dt has passed, the running sound
        // stops, the second oven image loads and onBakeOK fires.
        seq.AppendInterval(dt);
        seq.AppendCallback(() => {
            AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_freezer_running);
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_ding);
            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "tool/oven/oven2.png", gameObject));
            if (onBakeOK != null)
            {
                onBakeOK.Invoke();
            }
        });
    }

    public void OnOvenClick()
    {

        // Touch stays off until something calls SetOvenTouchEnable again, so further clicks have
        // no effect until then.
        SetOvenTouchEnable(false);
        OpenDoor(!m_doorOpen);
    }

    public void SetOvenTouchEnable(bool enable = true)
    {
        gameObject.GetComponentInChildren<SpriteTouch>().enabled = enable;
    }
}
