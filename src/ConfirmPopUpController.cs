/*
 * Keeps one persistent controller that hands out at most one PopupLayer alert at a time.
 */
using UnityEngine;
using UnityEngine.UI;


public class ConfirmPopUpController : MonoBehaviour
{

    #region 静态
     
    //系统提示信息入口为:  静态Instance
    static ConfirmPopUpController m_instance;
     
    /// <summary>
    /// AddComponent runs Awake straight away, which stores m_instance and marks the object
    /// DontDestroyOnLoad, so later calls return the same controller.
    /// </summary>
    public static ConfirmPopUpController Instance
    {
     
        get
        {
             
            if (m_instance == null)
            {
                GameObject go = new GameObject("[ConfirmPopUpController]");
                return go.AddComponent<ConfirmPopUpController>();
            }
            return m_instance;
        }
    }
     
    private void Awake()
    {
        // A second copy destroys its own GameObject and keeps the first instance.
        if (m_instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        m_instance = this;
        DontDestroyOnLoad(this.gameObject);
    }
     
    #endregion
 
    /// <summary>
    /// 当前提示框
    /// </summary>
    public PopupLayer curDialog;
 
    /// <summary>
    /// Returns the open alert if there is one. Otherwise it builds one from the prefab under
    /// /Canvas, or returns null when the prefab is missing. curDialog is cleared when the alert
    /// reports either answer, so the next call creates a fresh alert.
    /// </summary>
    public PopupLayer CreateAlert()
    {
        //只存在一个
        if (curDialog == null)
        {
            RectTransform prefabs = Resources.Load<RectTransform>("Prefab/PopupLayer");
            if (prefabs)
            {
                RectTransform alert = GameObject.Instantiate<RectTransform>(prefabs);
                alert.SetParent(GameObject.Find("/Canvas").transform, false);
                alert.localScale = Vector3.one;
                alert.localPosition = Vector3.zero;

                curDialog = alert.GetComponent<PopupLayer>();

                curDialog.OnCallBack+=x =>
                {
                    Debug.Log("==============CreateAlert======confirm=========");
                    curDialog = null;
                };
            }
        }
        return curDialog;
       
    }
 
 
}
