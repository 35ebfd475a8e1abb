/*
 * Places LockIcon overlays on a range of the items in m_utils. Nothing is placed once the IAP for
 * m_lockContent is bought. For each index, Insert mode skips every other position, and items whose
 * per-index key is already unlocked are left open. Otherwise the item's rewardIcon child is reused
 * or created from a prefab, set up and locked. Requeset forwards a tap on an item to its LockIcon.
 */
using UnityEngine;
using System.Collections.Generic;


public class RewardManager : MonoBehaviour {
    public enum LockType
    {
        Order,
        Insert,
    }

    public List<GameObject> m_utils;
    public string m_lockKey;
    public string m_lockSufKey;
    public Vector2 m_lockOffset;
    /// <summary>
    /// Inclusive index range into m_utils; an end of -1 means the last item.
    /// </summary>
    public int m_beginIndex = 1;
    public int m_endIndex = -1;
    public float m_lockScale = 1;
    public UnlockManager.UnlockContent m_lockContent;
    public LockType m_lockType = LockType.Insert;

    List<LockIcon> m_rewardList = new List<LockIcon>();

    void Start () {
        Debug.Log("==========reward managet m_lockContent 1111 "+ m_lockContent);
        AddLock();
        Debug.Log("==========reward managet m_lockContent start 1 " + m_lockContent);
    }
    private void OnEnable()
    {
        Debug.Log("==========reward managet m_lockContent OnEnable " + m_lockContent);
    }
    void Update () {
	
	}

    public void AddLock()
    {
        if (!UnlockManager.instance.Islocked(this.m_lockContent, UnlockManager.UnLockType.UnLockIap, UnlockManager.UnLockTime.UnLockInTime, this.m_lockKey))
        {
            Debug.Log("==========iap purchased ==" + this.m_lockKey);
            return;
        }

        int nLen = m_utils.Count;
        // Clamped to the last index: with 6 items, begin 1 and end -1, i runs from 1 to 5.
        if (m_endIndex == -1 || m_endIndex >= nLen)
        {
            m_endIndex = nLen - 1;
        }

        m_rewardList.Clear();
        int j = 0;
        for (int i = m_beginIndex; i <= m_endIndex; i++,j++)
        {
            
            // j counts positions from 0, so in Insert mode i=1, 3, 5 get locks and i=2, 4 are
            // skipped. Skipped positions add null to m_rewardList, but unlocked or missing items
            // add nothing, so list positions do not track i.
            if (m_lockType == LockType.Insert && j%2 == 1)
            {
                m_rewardList.Add(null);
                continue;
            }

            // Each item's own key (lock key + suffix + index) decides whether it still needs a
            // lock; the same key becomes the LockIcon's id.
            if (!UnlockManager.instance.Islocked(UnlockManager.UnlockContent.None, UnlockManager.UnLockType.UnLockVideo, UnlockManager.UnLockTime.UnLockInTime, this.m_lockKey + this.m_lockSufKey + i))
            {
                continue;
            }
            GameObject item = m_utils[i];
            if (item == null)
            {
                continue;
            }

            GameObject rewardItem = null;
            if (item.transform.Find("rewardIcon") != null)
            {
                rewardItem = item.transform.Find("rewardIcon").gameObject; 
            }
            else
            {
                rewardItem = GameObject.Instantiate(Resources.Load("Prefab/RewardLock") as GameObject);
                rewardItem.transform.SetParent(item.transform, false);
            }
            Debug.Log("==========reward managet m_lockContent " + m_lockContent);
            rewardItem.name = "rewardIcon";

            LockIcon lockIcon = rewardItem.GetComponent<LockIcon>();
             
            if (lockIcon)
            {
                // These fields are set before SetLocked because it reads lockImgPos and
                // lockImgScale when it builds the overlay.
                lockIcon.unlockContent = this.m_lockContent;
                lockIcon.id = this.m_lockKey + this.m_lockSufKey + i;
                lockIcon.lockImgPos = this.m_lockOffset;
                lockIcon.lockImgScale = this.m_lockScale;
                rewardItem.transform.localPosition = Vector3.zero;
                lockIcon.SetLocked();
                this.m_rewardList.Add(lockIcon);
            }
        }
    }

    public bool Requeset(GameObject go, int index = 0)
    {
        // Returns false when the item has no rewardIcon child, for example because it was never
        // locked.
        Transform rewardItem = go.transform.Find("rewardIcon");
        if (rewardItem != null)
        {
           return rewardItem.GetComponent<LockIcon>().Requeset();
        }
        return false;
    }
}
