/*
 * Counts how long a dragged tool rests on an enabled collider it hovers over. Each time the time
 * in place reaches stayTime, oneTimeDone runs and the count rises; when the count equals
 * stayCount, the tool is marked done and plays its finish sound. Placement can start a looping
 * sound whose id is kept so leaving can stop it. Hover-out or the end of the drag takes the tool
 * out of place and discards all progress.
 */
using UnityEngine;

public class StayTool : CollisionTriggerTool
{
    private bool m_isToolInPlace;                   //是否已经放置在点击物上
    private bool m_isToolDone;                      //工具是否已经完成工作
    private int m_stayCount;                        //放置次数
    private float m_stayTime;                       //放置时间

    private Collider2D m_currentCollider;		    //现在放置在点击物的点击物体碰撞体

    public int stayCount = 1;                       //所需置次数
    public float stayTime = 1;                      //所需置时间
    public string toolInSoundPath = string.Empty;   //工具在场时的声音
    public bool toolInSoundLoop = true;             //工具在场时的声音是否循环
    public string toolDoneSoundPath = string.Empty; //工具工作完成时的声音

    private string m_toolInSoundId = string.Empty;  //播放工具工作过程中工作音乐，保存对应Guid

    public bool isToolInPlace
    {
        get { return m_isToolInPlace; }
    }

    public Collider2D currentCollider
    {
        set 
        {
            m_currentCollider = value;
        }
        get 
        {
            return m_currentCollider;
        }
    }

    /// <summary>
    /// With stayTime 1 and stayCount 3, three seconds in place give three oneTimeDone calls and
    /// toolDone on the third. The timer resets to 0 rather than keeping the overshoot, and with
    /// stayCount 0 or less the equality is never met.
    /// </summary>
    protected virtual void Update()
    {
        if (!m_isToolDone) 
        {
            if (m_isToolInPlace)
            {
                m_stayTime += Time.deltaTime;

                if (m_stayTime >= stayTime) 
                {
                    m_stayTime = 0;
                    m_stayCount += 1;

                    oneTimeDone();

                    if (m_stayCount == stayCount) 
                    {
                        toolDone();
                    }
                }
            }
        }
    }

    //========= Override ==========
    protected override void Start()
    {
        base.Start();

        // Counters start cleared, with the tool not yet in place.
        resetTool();
    }

    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        // Only the first enabled collider is considered. The loop stops there even when the tool
        // is already in place, so a second hovered collider never replaces the current one.
        foreach (Collider2D col in hoverObjs)
        {
            if (col.enabled) 
            {
                if (canToolInPlace())
                {
                    m_currentCollider = col;
                    toolInPlace(col.transform.position);
                }

                break;
            }
        }
    }

    protected override void OnToolHoverOut()
    {
        toolLeavePlace();
    }

    protected override void OnDragToolEnd(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);

        toolLeavePlace();
    }

    //========= Virtual ===========
    protected virtual bool canToolInPlace()
    {
        if (!m_isToolInPlace)
        {
            return true;
        }
        return false;
    }

    protected virtual void toolInPlace(Vector3 colliderPos)
    {
        m_isToolInPlace = true;

        //播放对应的音乐
        if (m_toolInSoundId.Equals(string.Empty) && !toolInSoundPath.Equals(string.Empty))
        {
            // Starts the sound only when a path is set and none is already playing, keeping its id
            // for toolLeavePlace.
            m_toolInSoundId = AudioManager.Instance.PlayMusic(toolInSoundPath, 1, toolInSoundLoop, false);
        }  
    }

    protected virtual void toolLeavePlace()
    {
        m_isToolInPlace = false;

        // Leaving discards the accumulated time and count and clears the done flag, so a later
        // placement counts from zero again.
        resetTool();
        m_currentCollider = null;

        //关闭对应的正在播放的音乐
        if (!m_toolInSoundId.Equals(string.Empty))
        {
            AudioManager.Instance.StopMusicByGUID(m_toolInSoundId);
            m_toolInSoundId = string.Empty;
        }
    }

    protected virtual void oneTimeDone() 
    {
    
    }

    protected virtual void toolDone() 
    {
        // The done flag halts counting in Update; the tool stays marked in place until it leaves.
        m_isToolDone = true;

        AudioManager.Instance.PlaySoundEffect(toolDoneSoundPath, 0, 1);
    }

    //========== Private =========

    protected void resetTool()
    {
        // Leaves m_isToolInPlace untouched, so calling this while in place restarts counting right
        // away.
        m_isToolDone = false;

        m_stayTime = 0;
        m_stayCount = 0;
    }
}
