/*
 * Runs the oven's temperature and time dials. The frame animates in, and the player drags over
 * each dial's colliders to turn its pointer toward a target angle. When both dials have reached
 * their targets at the end of a touch, the frame animates back and raises onFrameOK.
 * ShowFrame(true) subscribes the touch handlers after its tween, OnTouchMoved advances the dials,
 * and OnTouchEnd checks for completion through FinishRound. Start must run first: it sets the
 * starting angles and records the resting position and scale that the hide tween returns to.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class OvenFrame : MonoBehaviour {

    public delegate void VoidDelegate();
    public GameObject m_temp;
    public GameObject m_time;
    public GameObject m_tempPoint;
    public GameObject m_timePoint;
    public GameObject[] m_grayLayer;
    public VoidDelegate onFrameOK;

    /// <summary>
    /// Start and target angles in degrees. The temperature dial must travel 172 degrees (115 to
    /// -57), and the time dial 132 degrees (100 to -32).
    /// </summary>
    public float m_tempRotate = 115f;
    public float m_tempTargetRotate = -57f;
    public float m_timeRotate = 100f;
    public float m_timeTargetRotate = -32f;
    private Vector2 m_framePos;
    private Vector2 m_frameScale;
    private Collider2D[] m_tempColliders;
    private Collider2D[] m_timeColliders;
    /// <summary>
    /// Degrees each dial has turned so far, growing by 3 per qualifying touch move.
    /// </summary>
    private int m_tempCount = 0;
    private int m_timeCount = 0;
    private bool m_tempReady = false;
    private bool m_timeReady = false;
   
    /// <summary>
    /// Set while a show or hide tween runs; ShowFrame calls made in that time are dropped, not
    /// queued.
    /// </summary>
    private bool m_frameIsAnimate = false;

	void Start () {
        m_tempPoint.transform.localRotation = Quaternion.Euler(0, 0, m_tempRotate);
        m_timePoint.transform.localRotation = Quaternion.Euler(0, 0, m_timeRotate);
        m_framePos = gameObject.transform.localPosition;
        m_frameScale = gameObject.transform.localScale;
        m_tempColliders = m_temp.GetComponentsInChildren<Collider2D>();
        m_timeColliders = m_time.GetComponentsInChildren<Collider2D>();
        // With the default start angle of 115, the gray overlays begin at 22, 22 and -68 degrees.
        m_grayLayer[0].transform.localRotation = Quaternion.Euler(0, 0, m_tempRotate-93f);
        m_grayLayer[1].transform.localRotation = Quaternion.Euler(0, 0, m_tempRotate-93f);
        m_grayLayer[2].transform.localRotation = Quaternion.Euler(0, 0, m_tempRotate-183f);
    }
	
	void Update () {
		
	}

    private void OnTouchMoved(TouchEventArgs args)
    {
        // Each touch-move event over a dial turns it by this many degrees, counted once per event
        // because the loop stops at the first collider hit.
        var step = 3;
        // Example for the temperature dial: after 57 hits the count is 171, and 115 - 171 = -56 is
        // still above -57. The 58th hit makes it 174, giving -59, which marks the dial ready and
        // stops further turning.
        if((m_tempRotate-m_tempCount)>m_tempTargetRotate)
        {
            foreach (var collider in m_tempColliders)
            {             
                if (collider.bounds.Contains(args.touchedPos))
                {
                    m_tempCount += step;                                        
                    if ((m_tempRotate - m_tempCount) <= m_tempTargetRotate)
                    {
                       
                        m_tempReady = true;
                        AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_clock_wind_up);
                        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_good,0.3f);
                        GuideManager.Instance.RemoveGuideArrow(0, GuideManager.Direction.right);
                        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_ding);
                        return;
                    }
                    else
                    {
                        AudioManager.Instance.PlayMusic(SoundConifgs.Sound_clock_wind_up,1f,true);
                        m_tempPoint.transform.localRotation =Quaternion.Euler(0, 0, m_tempRotate - m_tempCount);                    
                        // Only the first still active gray overlay turns with the pointer.
                        // Overlays 0 and 1 are hidden when the count reaches a multiple of 90, so
                        // overlay 0 goes at 90 and overlay 1 takes over from the next hit.
                        for (int i = 0; i < 3; i++)
                        {
                            var gray =  m_grayLayer[i];
                            if (!gray.activeSelf)
                            {
                                continue;
                            }
                            Debug.Log("================="+ gray.transform.localEulerAngles.z);
                            var z = gray.transform.localEulerAngles.z - step;
                            gray.transform.localRotation = Quaternion.Euler(0, 0, z);
                            if (i < 2)
                            {
                                if (m_tempCount % 90 == 0)
                                {
                                    gray.SetActive(false);
                                }
                            }
                            break;
                        }                       
                    }
                    break;
                }
            }
        }
        // Time dial example: 100 - 132 = -32 meets the target exactly, so the dial is ready after
        // 44 hits of 3 degrees.
        if ((m_timeRotate - m_timeCount) > m_timeTargetRotate)
        {
            foreach (var collider in m_timeColliders)
            {
                if (collider.bounds.Contains(args.touchedPos))
                {
                    m_timeCount += step;
                    
                    if ((m_timeRotate - m_timeCount) <= m_timeTargetRotate)
                    {                        
                        m_timeReady = true;
                        AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_clock_wind_up);
                        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_great,0.3f);
                        GuideManager.Instance.RemoveGuideArrow(1, GuideManager.Direction.right);
                        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_ding);
                    }
                    else
                    {
                        AudioManager.Instance.PlayMusic(SoundConifgs.Sound_clock_wind_up,1f,true);
                    }
                    m_timePoint.transform.localRotation = Quaternion.Euler(0, 0, m_timeRotate - m_timeCount);
                    break;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Completion is checked only when a touch ends, so finishing both dials mid-drag takes effect
    /// on release.
    /// </summary>
    public void OnTouchEnd(TouchEventArgs args)
    {
        AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_clock_wind_up);
        FinishRound();
    }

    /// <summary>
    /// Adds or removes both handlers on the shared TouchManager events. ShowFrame(true) subscribes
    /// them after its tween, and FinishRound removes them.
    /// </summary>
    public void SetFrameTouchEnable(bool enable)
    {
        if (enable)
        {
            TouchManager.Instance.onFirstTouchMoved += OnTouchMoved;
            TouchManager.Instance.onFirstTouchEnded += OnTouchEnd;
        }
        else
        {
            TouchManager.Instance.onFirstTouchMoved -= OnTouchMoved;
            TouchManager.Instance.onFirstTouchEnded -= OnTouchEnd;
        }
    }

    public void ShowFrame(bool show = true)
    {
        if (m_frameIsAnimate)
        {
            return;
        }
        Debug.Log("=========showFrame========0");
        if (show)
        {
            m_frameIsAnimate = true;
            gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "Make";
            // The dials and their direct children all move to MakeFront here, and the hide path
            // moves the same set to MakeBack.
            m_temp.GetComponent<SpriteRenderer>().sortingLayerName = "MakeFront";
            m_time.GetComponent<SpriteRenderer>().sortingLayerName = "MakeFront";
            foreach (Transform child in m_temp.transform)
            {
                child.GetComponent<SpriteRenderer>().sortingLayerName = "MakeFront";
            }
            foreach (Transform child in m_time.transform)
            {
                child.GetComponent<SpriteRenderer>().sortingLayerName = "MakeFront";
            }
            // PrependInterval puts a one-second wait before the move. The frame appears in place,
            // waits, then moves to the world origin and grows to scale 1 over one second.
            var seq = DOTween.Sequence();          
            gameObject.GetComponent<SpriteRenderer>().enabled = true;
            seq.Append(gameObject.transform.DOMove(new Vector3(0, 0, 0), 1));
            seq.Join(gameObject.transform.DOScale(new Vector3(1, 1, 1), 1));
            seq.AppendCallback(() =>
            {
                GuideManager.Instance.ShowGuideArrow(m_temp.transform.position + new Vector3(0, 1, 0), GuideManager.Direction.right, false, 0f);
                GuideManager.Instance.ShowGuideArrow(m_time.transform.position + new Vector3(0, 1, 0), GuideManager.Direction.right, false, 0f);
                // Dial input is subscribed here, once the frame has arrived, and then a new
                // ShowFrame call is accepted again.
                SetFrameTouchEnable(true);
                m_frameIsAnimate = false;
            });
            seq.PrependInterval(1);
        }
        else
        {
            m_frameIsAnimate = true;
            var seq = DOTween.Sequence();
            // Returns to the local position and scale saved in Start, then moves every sprite to
            // MakeBack and hides the frame sprite.
            seq.Append(gameObject.transform.DOLocalMove(m_framePos, 1));
            seq.Join(gameObject.transform.DOScale(m_frameScale, 1));
            seq.AppendCallback(() =>
            {
                gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "MakeBack";
                m_temp.GetComponent<SpriteRenderer>().sortingLayerName = "MakeBack";
                m_time.GetComponent<SpriteRenderer>().sortingLayerName = "MakeBack";
                foreach (Transform child in m_temp.transform)
                {
                    child.GetComponent<SpriteRenderer>().sortingLayerName = "MakeBack";
                }
                foreach (Transform child in m_time.transform)
                {
                    child.GetComponent<SpriteRenderer>().sortingLayerName = "MakeBack";
                }
                gameObject.GetComponent<SpriteRenderer>().enabled = false;
                m_frameIsAnimate = false;
            });
        }       
    }

    public void DoBakeAnimation(float dt)
    {       
        var seq = DOTween.Sequence();
        // Both pointers turn back to their start angles over dt, in parallel as two independent
        // sequences.
        seq.Append(m_tempPoint.transform.DOLocalRotate(new Vector3(0, 0, m_tempRotate), dt));
        var seq2 = DOTween.Sequence();
        seq2.Append(m_timePoint.transform.DOLocalRotate(new Vector3(0, 0, m_timeRotate), dt));        
    }

    private void FinishRound()
    {
        // Both flags must be set. Otherwise the touch ends with no effect, and the dials keep
        // their progress for the next drag.
        if(m_tempReady&&m_timeReady)
        {
            SetFrameTouchEnable(false);
            AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_clock_wind_up);
            ShowFrame(false);
            if (onFrameOK != null)
            {
                onFrameOK.Invoke();
            }           
        }
    }
}
