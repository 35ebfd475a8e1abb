/*
 * Defines the message names used for unlock, popup and progress events, and gives one shared
 * GameManager that is created on the first read of Instance and reused afterwards.
 */
using UnityEngine;

/// <summary>
/// 游戏数据管理器，所有游戏内通用的数据请放这个类中进行处理
/// </summary>
public class GameManager
{
    /// <summary>
    /// 解锁新的素材消息
    /// </summary>
    public const string EVENT_UNLOCK_CONTENT = "event_unlock_content";

    /// <summary>
    /// 解锁新的大关卡消息
    /// </summary>
    public const string EVENT_UNLOCK_LEVEL = "event_unlock_level";

    /// <summary>
    /// 显示弹框消息
    /// </summary>
    public const string EVENT_POPUP = "event_popup";

    /// <summary>
    /// 升级进度条消息
    /// </summary>
    public const string EVENT_UIEVENT_SET_PROGRESS = "EVENT_UIEVENT_SET_PROGRESS";


    private static GameManager m_Instance;

    public static GameManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new GameManager();
            }
            return m_Instance;
        }
    }
}
