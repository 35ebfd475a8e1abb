/*
 * Turns mouse input into touch-style callbacks on one persistent instance. Update polls
 * GetMouseEvent, which reports press, drag and release through onFirstTouchBegan, Moved and Ended,
 * and the scroll wheel through onTwoTouchMoved. GetTouchEvent maps one finger to the same
 * callbacks and two fingers to pinch distance changes, but Update calls only the mouse path.
 * Instance creates the object on first use, and Awake destroys any later copy and keeps the first
 * across scene loads.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 统一的Touch、Mouse Event，方便统一管理和不同平台的兼容。
/// </summary>
public class TouchManager : MonoBehaviour
{
    //time between the last two mouse releases.
    private float touhTime = 0;
    public float TouchTimeDelt
    {
        get
        {
            return this.touhTime;
        }
    }

    //time of the last mouse release.
    private float lastReleaseTime;

    private static TouchManager m_instance;

    /// <summary>
    /// AddComponent runs Awake at once, which sets m_instance, so later calls return the same
    /// component.
    /// </summary>
    public static TouchManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject singleton = new GameObject("[TouchManager]");
                return singleton.AddComponent<TouchManager>();
            }

            return m_instance;
        }
    }

    public TouchEventHandler onFirstTouchBegan;
    public TouchEventHandler onFirstTouchMoved;
    public TouchEventHandler onFirstTouchEnded;
    public TouchEventHandler onTwoTouchMoved;

    public bool surportTwoTouch;

    #region private member var
    private Vector2 touchStartPos;

    //是否已进入双触点事件
    private bool getTwoTouch;
    //双手触点距离
    private float disBtwTouch;
    //是否鼠标在运动
    private bool isMouseDown;
    #endregion

    void Awake()
    {
        if (m_instance != null)
        {
            Destroy(gameObject);
            return;
        }

        m_instance = this;

        DontDestroyOnLoad(gameObject);
    }

    public void Start()
    {
        touchStartPos = Vector2.zero;

        getTwoTouch = false;

        isMouseDown = false;
    }

    private void InitFirstBeganHandler(TouchEventArgs args)
    {
    }

    private void InitFirstMovedHandler(TouchEventArgs args)
    {
    }

    private void InitFirstEndedHandler(TouchEventArgs args)
    {
    }

    private void InitTwoMovedHandler(TouchEventArgs args)
    {
    }

    // Update is called once per frame
    void Update()
    {
        GetMouseEvent();
    }

    /// <summary>
    /// These callbacks are invoked without null checks, so they must be set before this path runs.
    /// </summary>
    private void GetTouchEvent()
    {
        //if have no touch.    没有触点
        if (Input.touchCount == 0)
        {
            getTwoTouch = false;

            return;
        }
        
        if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
        {
            getTwoTouch = false;

            return;
        }


        if (Input.touchCount == 1)  //一个触点
        {
            Touch touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Began)    //按下
            {
                touchStartPos = touch.position;

                onFirstTouchBegan(new TouchEventArgs(touchStartPos, 0));
            }
            else if (touch.phase == TouchPhase.Moved)   //移动
            {
                if (getTwoTouch)
                {
                    return;
                }

               // Passes the previous position and only then stores the new one, so handlers get
               // the start of each step.
               onFirstTouchMoved(new TouchEventArgs(touchStartPos, 0));
                Debug.Log("====================touch onFirstTouchMoved");
                touchStartPos = touch.position;
            }
            else if (touch.phase == TouchPhase.Ended)    //手指放开
            {
                if (getTwoTouch)
                {
                    return;
                }

                onFirstTouchEnded(new TouchEventArgs(touchStartPos, 0));
            }
        }
        else if (Input.touchCount == 2)  //两个触点
        {
            if (!surportTwoTouch)
            {
                return;
            }

            Touch firstTouch = Input.GetTouch(0);
            Touch secondTouch = Input.GetTouch(1);

            float disBtwTouchTemp = UnityHelper.GetGenScreenDis(firstTouch.position, secondTouch.position);

            // The first frame with both fingers down only records the distance; later frames
            // report the change, so distances of 200 then 230 give +30. getTwoTouch stays set
            // until every finger lifts, so single-finger Moved and Ended events are ignored after
            // a pinch.
            if (IsTouchDown(firstTouch) || IsTouchDown(secondTouch))
            {
                if (!getTwoTouch)    //触点未初始化
                {
                    getTwoTouch = true;

                    disBtwTouch = disBtwTouchTemp;
                }
                else
                {
                    float distDelt = disBtwTouchTemp - disBtwTouch;

                    onTwoTouchMoved(new TouchEventArgs(Vector2.zero, distDelt));
                    disBtwTouch = disBtwTouchTemp;
                }
            }
            else
            {
                getTwoTouch = true;
            }
        }
    }

    private bool IsTouchDown(Touch touch)
    {
        return touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved;
    }

    //获取鼠标事件（在unity editor中生效）
    protected virtual void GetMouseEvent()
    {
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        // The wheel value is sent as the distance change, so scrolling reuses the pinch callback.
        float scrollWheelValue = Input.GetAxis("Mouse ScrollWheel");

        if (scrollWheelValue != 0)
        {
            if (onTwoTouchMoved != null)
            {
                onTwoTouchMoved(new TouchEventArgs(Vector2.zero, scrollWheelValue));
            }
        }

        if (Input.GetMouseButtonDown(0) && !InputUtil.CheckMouseOnUI())
        {
            touchStartPos = Input.mousePosition;

            if (onFirstTouchBegan != null)
            {
                onFirstTouchBegan(new TouchEventArgs(touchStartPos, 0));
            }
            isMouseDown = true;
            return;
        }

        // touhTime is the gap between releases: releases at 3.0 s and 3.25 s give 0.25.
        if (Input.GetMouseButtonUp(0) && !InputUtil.CheckMouseOnUI())
        {
            if (Input.GetMouseButtonUp(0) && !InputUtil.CheckMouseOnUI())
            {
                this.touhTime = Time.time - lastReleaseTime;
                lastReleaseTime = Time.time;
            }
            touchStartPos = Input.mousePosition;

            if (onFirstTouchEnded != null)
            {
                onFirstTouchEnded(new TouchEventArgs(touchStartPos, 0));
            }
            isMouseDown = false;
            return;
        }

        if (Input.GetMouseButton(0))
        {
            // Drags count only after a press seen here; presses over UI never set isMouseDown.
            if(!isMouseDown)
            {
                return;
            }

            Vector2 offset = (Vector2)Input.mousePosition - touchStartPos;
            if (offset == Vector2.zero)
            {
                return;
            }
            
            if (onFirstTouchMoved != null)
            {
                onFirstTouchMoved(new TouchEventArgs(touchStartPos, 0));
            }

            touchStartPos = Input.mousePosition;

        }
        
    }
}

/// <summary>
/// Signature for every TouchManager callback; the args carry either a position or a distance
/// change.
/// </summary>
public delegate void TouchEventHandler(TouchEventArgs args);
