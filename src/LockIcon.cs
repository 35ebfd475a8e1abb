/*
 * Puts a lock overlay on an item and takes it away once the item is unlocked. Start asks
 * UnlockManager whether this id is still locked; if it is not, the whole object is destroyed, and
 * if it is, the overlay is drawn when isLocked is set. A tap goes through Requeset, which picks a
 * route by unlockType: a rewarded ad popup for video, or the mini shop for free. Unlocks can also
 * arrive as Messenger broadcasts while the component is enabled. Every route ends in SetUnlocked,
 * which saves the state, removes the overlay, clears isLocked and raises UnlockedAction.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LockIcon : MonoBehaviour
{
    [Header("Unlock Settting")]
	public string id;
    public Sprite lockSprite; // Sprite
	public UnlockManager.UnLockType unlockType;
    public UnlockManager.UnLockTime unlockTime;
    public int unlockCoins = 200;
    public UnlockManager.UnlockContent unlockContent;
	protected GameObject m_lockImg;
    public Vector2 lockImgPos;
    public float lockImgScale = 1;
    /// <summary>
    /// Start builds the overlay only when this is true, and Requeset does nothing while it is
    /// false.
    /// </summary>
    public bool isLocked;
	/// <summary>
	/// Raised at the very end of SetUnlocked, so listeners already see the state saved, the overlay
	/// gone and isLocked false.
	/// </summary>
	public event Action<LockIcon> UnlockedAction; // on unlock

	public GameObject lockImg
	{
		get{ return m_lockImg; }
		set{ m_lockImg = value; }
	}

	void OnEnable(){
		// Each listener added here is removed in OnDisable with the same delegate, so Messenger
		// never calls back into a disabled or destroyed icon.
		Messenger.AddListener<int> ("event_unlock_decoration", UnlockDecoration);
		Messenger.AddListener<int> ("event_unlock_food", UnlockFood);
        Messenger.AddListener<int>("event_unlock_all", UnlockAll);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<int>("event_unlock_decoration", UnlockDecoration);
        Messenger.RemoveListener<int>("event_unlock_food", UnlockFood);
        Messenger.RemoveListener<int>("event_unlock_all", UnlockAll);
    }

	void Start () {

        Debug.Log("==============reward lock Start======");
        // An id that UnlockManager already records as unlocked for this content, type and time
        // gets no open-state view; the object is removed instead.
        if (UnlockManager.instance.Islocked (unlockContent,unlockType,unlockTime, id)) {
            Debug.Log("==============reward lock Start=====0=");
            if (isLocked)
            {
				SetLocked ();
                Debug.Log("==============reward lock Start======1");
            }
		} else {
            Debug.Log("==============reward lock Start======1");
            Destroy (this.gameObject);
		}
	}

     /// <summary>
     /// Returns true only from the IAP and free branches; a coin or video request, or a tap on an
     /// already unlocked icon, returns false even when an ad popup was opened.
     /// </summary>
     public bool Requeset()
    {
        if (isLocked)
        {
            Debug.Log("==============reward lock click======");
            if (unlockType == UnlockManager.UnLockType.UnLockCoin)
            {
                clickUnlockByCoin();
              
            }
            else if (unlockType == UnlockManager.UnLockType.UnLockVideo)
            {
                unlockByVideo();
            }
            else if (unlockType == UnlockManager.UnLockType.UnLockIap)
            {
                unlockByIap();
                return true;
            }
            else if (unlockType == UnlockManager.UnLockType.UnLockFree)
            {
                MiniShopPop();
                return true;
            }
        }
        return false;


    }

    private void MiniShopPop()
    {
        Debug.Log("==============reward lock click======");
        RectTransform rectPop = Resources.Load<RectTransform>("Prefab/MiniShopLayer");
        if(rectPop)
        {
            //获取当前场景
            int sceneCount = UnityEngine.SceneManagement.SceneManager.sceneCount;
            // Uses the last scene in the loaded list and looks for a root object named Canvas in
            // it, falling back to a global search when that scene has none.
            UnityEngine.SceneManagement.Scene scene = UnityEngine.SceneManagement.SceneManager.GetSceneAt(sceneCount - 1);
            GameObject rootObj = null;
            foreach(var rootnode in scene.GetRootGameObjects())
            {
                if(rootnode.name == "Canvas")
                {
                    rootObj = rootnode;
                    break;
                }
            }

            if(rootObj == null)
                rootObj = GameObject.Find("Canvas");

            RectTransform popObj = GameObject.Instantiate(rectPop);
            popObj.SetParent(rootObj.transform,false);
            MiniShopLayer miniShop = popObj.GetComponent<MiniShopLayer>();
            // The mini shop reports back through unlockCallBack; IsDec is true only when this icon
            // guards decoration content.
            miniShop.unlockAction += unlockCallBack;
            miniShop.IsDec = unlockContent == UnlockManager.UnlockContent.UnlockDecoration ? true : false;
        
        }
    }

    void unlockCallBack(bool success)
    {
        // Spawns the Good prefab under /GameLayer at this icon's world position, plays the bling
        // sound and then unlocks.
        GameObject icon = Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/Good"));
        icon.transform.SetParent(GameObject.Find("/GameLayer").transform,false);
        icon.transform.position = transform.position;
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_bling, 0f, 1f);
        SetUnlocked();
    }

    void clickUnlockByCoin()
    {
       
    }

    void unlockByCoin()
    {
      
    }

    void showCoinsNotEnough(int coins)
    {
        
    }

    void unlockByVideo()
    {
        Debug.Log("unlock by video---------->");
        // When offline, only an alert is shown and no ad popup is created.
        if(PluginManager.netAvailable == false)
        {
            AlertPopUp adPop = AlertPopUp.CreateAlert();
            adPop.Show("Sorry! There is problem with internet connection, please try it later.");
            return;
        }

        RectTransform rectPop = Resources.Load<RectTransform>("RewardAds");
        if (rectPop)
        {
            Transform pop = Instantiate<RectTransform>(rectPop);
            RewardAds ad = pop.GetComponent<RewardAds>();
            // The reward handler is attached before the popup is parented under /Canvas; passing
            // false keeps the prefab's local layout instead of its world position.
            ad.OnReward += OnAdsRewardHandler;
            pop.SetParent(GameObject.Find("/Canvas").transform, false);
        }
    }

    void unlockByIap()
    {
        Debug.Log("unlock by iap---------->");

    
    }

    private void OnAdsRewardHandler(string itemName, int amount, bool isSkipped)
    {
        // A skipped ad leaves the icon locked; itemName and amount are not read.
        if (!isSkipped)
        {
            SetUnlocked();
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_Unlock, 0f, 1f);
        }
    }

    public void UnlockDecoration(int type)
    {
        Debug.Log("==========UnlockDecoration====="+type);
        Debug.Log("==========unlockType====="+unlockType);
        // The event value is an UnlockContent cast to int: a decoration purchase sends
        // (int)UnlockDecoration, so only icons whose unlockContent is UnlockDecoration react.
        if (type == (int)unlockContent) {
			SetUnlocked ();
		}
	}

	public void UnlockFood(int type)
    {
		if (type == (int)unlockContent) {
			SetUnlocked ();
		}
	}

    public void UnlockAll(int type)
    {
        // The event value is ignored, so every enabled icon unlocks.
        SetUnlocked();
    }

	public void SetUnlocked ()
    {
        // State is persisted first; the overlay is then destroyed and the field nulled so a later
        // SetLocked can build a fresh one.
        UnlockManager.instance.SaveToolUnlock(unlockType, unlockTime, id);

        if (m_lockImg)
        {
            Destroy(m_lockImg.gameObject);
            m_lockImg = null;
        }
        
        isLocked = false;

        if (UnlockedAction != null)
        {
            UnlockedAction(this);
        }
	}

	public void SetLocked(){
		
		// This guard makes repeated calls harmless: nothing is added when an overlay already
		// exists or when no sprite is set.
		if (m_lockImg == null && lockSprite != null) {
			GameObject lockObj = new GameObject ("lockImg");
			m_lockImg = lockObj;
			// A RectTransform parent means the item sits on a canvas, so a UI Image is used;
			// otherwise a SpriteRenderer goes on the UI sorting layer and the UI layer.
			if (transform.parent.GetComponent<RectTransform> () != null) {
				Image img = lockObj.AddComponent<Image> ();
                // With raycasts off, taps pass through the lock image to the item underneath.
                img.raycastTarget = false;
				img.sprite = lockSprite;
				img.rectTransform.SetParent (transform, false);
				img.transform.localPosition = lockImgPos;
                img.transform.localScale = Vector3.one * lockImgScale;
				// SetNativeSize sizes the rect from the sprite's pixels, and the lockImgScale set
				// just above multiplies that through localScale.
				img.SetNativeSize ();
			} else {
				SpriteRenderer sr = lockObj.AddComponent<SpriteRenderer> ();
				sr.sprite = lockSprite;
				sr.transform.SetParent (transform,false);
				sr.transform.localPosition = lockImgPos;
                sr.transform.localScale = Vector3.one * lockImgScale;
                sr.sortingLayerName = "UI";
				lockObj.layer = LayerMask.NameToLayer("UI");
			}
		}
	}

}
