/*
 * Keeps purchase flags and per-item unlock records in PlayerPrefs. Init or loadData must run
 * first, because the constructor leaves every flag false, and each setter updates its flag and
 * saves at once. Islocked decides from those flags and from the per-item record that
 * SaveToolUnlock writes. The last methods track a rate flag and a level completion counter.
 */
using UnityEngine;
using System;

public class UnlockManager {
	
	public const string EVENT_UNLOCK_DECORATION = "event_unlock_decoration";
	public const string EVENT_UNLOCK_FOOD = "event_unlock_food";
	public const string EVENT_UNLOCK_ADS = "event_unlock_ads";

	public const string EVENT_UNLOCK_ALL = "event_unlock_all";

	public static string full_version = "full_version";
	public static string all_content = "all_content";
	public static string all_level = "all_level";
	public static string no_ads = "no_ads";
	
	public enum UnlockContent{
		None  ,
		UnlockDecoration ,
		UnlockFood ,
	};
	public enum UnLockType {
		None  ,
		UnLockCoin ,
		UnLockVideo ,
		UnLockIap,
		UnLockFree,
	};
	public enum UnLockTime{
		None ,
		UnLockOnce ,
		/// <summary>
		/// A time-limited unlock stays open for 24 hours after SaveToolUnlock records it.
		/// </summary>
		UnLockInTime  //every 24hour
	};
	
	private bool m_isDecorationUnlocked = false;
	private bool m_isFoodUnlocked = false;
	private bool m_isAdsUnlocked = false;
	private bool m_isAllUnlocked = false;
	
	private static UnlockManager m_instance = null;

	private UnlockManager () {
	}
	
	public void Init(){
		loadData ();
	}

	public bool isDecorationUnlocked{
		get{ return m_isDecorationUnlocked;}
	}
	public bool isFoodUnlocked{
		get{ return m_isFoodUnlocked;}
	}
	
	public bool isAdsUnlocked{
		get{ return m_isAdsUnlocked;}
	}
	
	public bool isAllUnlocked{
		get{ return m_isAllUnlocked;}
	}

		
	public static UnlockManager instance {
		get {
			if ( m_instance == null ) {
				m_instance = new UnlockManager();
			}
			return m_instance;
		}
	}
		
	public void loadData()
	{
		// A stored 1 means unlocked, and a missing key reads as 0.
		m_isDecorationUnlocked =  (PlayerPrefs.GetInt (AppConfigs.Iapid_decoration ,0)==1) ? true : false ;
		m_isFoodUnlocked =  (PlayerPrefs.GetInt (AppConfigs.Iapid_food ,0)==1) ? true : false;
		m_isAdsUnlocked =  (PlayerPrefs.GetInt (AppConfigs.Iapid_ads, 0)==1) ? true : false ;
		m_isAllUnlocked =  (PlayerPrefs.GetInt (AppConfigs.Iapid_unlockall,0)==1) ? true : false ;
		Debug.Log("==========iap loadData == " + m_isFoodUnlocked);
	}
		
	public void setDecorationUnlocked(bool unlock)
	{
		m_isDecorationUnlocked = unlock ;
		if (unlock)
		{
			PlayerPrefs.SetInt (AppConfigs.Iapid_decoration,1);
		}else
		{
			PlayerPrefs.SetInt (AppConfigs.Iapid_decoration,0);
		}
		PlayerPrefs.Save ();
	}
	
	public void setFoodUnlocked(bool unlock)
	{
		m_isFoodUnlocked = unlock ;
		if (unlock)
		{
			PlayerPrefs.SetInt (AppConfigs.Iapid_food,1);
		}else
		{
			PlayerPrefs.SetInt (AppConfigs.Iapid_food,0);
		}
		PlayerPrefs.Save ();
	}
	
	public void setAdsUnlocked(bool unlock)
	{
		m_isAdsUnlocked = unlock ;
		if (unlock)
		{
			PlayerPrefs.SetInt (AppConfigs.Iapid_ads,1);
		}else
		{
			PlayerPrefs.SetInt (AppConfigs.Iapid_ads,0);
		}
		PlayerPrefs.Save ();
	}
	
	public void setAllUnlocked(bool unlock)
	{
		m_isAllUnlocked = unlock ;
		if (unlock)
		{
			PlayerPrefs.SetInt (AppConfigs.Iapid_unlockall,1);
		}else
		{
			PlayerPrefs.SetInt (AppConfigs.Iapid_unlockall,0);
		}
		PlayerPrefs.Save ();
	}

	//use this to check if is need to be lock
	public bool Islocked(UnlockContent unlockContent, UnLockType unlockType, UnLockTime unlockTime , string lockId )
	{
		Debug.Log ("==========iap purchased ==unlockContent " + unlockContent);
		Debug.LogError ("==========iap purchased ==unlockContent " + m_isFoodUnlocked);
		// The purchase flags are checked first. Either the content's own flag or the all-unlock
		// flag opens the item, whatever the lockId says.
		if (unlockContent == UnlockContent.UnlockDecoration) {
			if(m_isDecorationUnlocked || m_isAllUnlocked){
				Debug.Log("==========iap purchased ==UnlockDecoration");
				return false;
			}
		
		}
		if (unlockContent == UnlockContent.UnlockFood) {
			if(m_isFoodUnlocked || m_isAllUnlocked){
				Debug.Log("==========iap purchased ==UnlockFood");
				return false;
			}
		}
		// This check is reached for every content type, including None, so the all-unlock purchase
		// opens everything.
		if( m_isAllUnlocked){
			Debug.Log("==========iap purchased ==UnlockFood");
			return false;
		}

		// Without a lockId nothing is tracked, so the item is treated as open.
		if (string.IsNullOrEmpty (lockId)) {
			return false;		//if don't lock
		}

			
		Debug.Log("==========unlockTime ==" + unlockTime);
		if (unlockTime ==  UnLockTime.UnLockOnce ) {
			if( PlayerPrefs.GetInt(lockId , 0) ==1 ){
				return false;
			}
		}else if( unlockTime ==UnLockTime.UnLockInTime	){
			if( PlayerPrefs.HasKey(lockId) ){
				// The key holds DateTime ticks stored as a string by SaveToolUnlock. A tick is 100
				// ns, so the factor 0.0000001 converts ticks to seconds.
				long lastTicks = long.Parse(PlayerPrefs.GetString(lockId));
				long currentTicks = DateTime.Now.Ticks;
				// Example: a record made 1 hour ago differs by 36,000,000,000 ticks, which gives
				// 3600 seconds, or 1 hour. That is under 24, so the item is open.
				float hours = (currentTicks - lastTicks)*0.0000001f/(60f*60f);
				if( hours < 24){
					return false;
				}
				
			}
		}

		// Also the result for UnLockTime.None and for an expired or never-saved record.
		return true;
	}


	/// <summary>
	/// UnLockOnce stores an int flag and UnLockInTime stores the current tick count. None, or an
	/// empty lockId, stores nothing.
	/// </summary>
	public void SaveToolUnlock(UnLockType unlockType, UnLockTime unlockTime , string lockId){
		if ( ! string.IsNullOrEmpty (lockId) ) {
			Debug.Log("SaveToolUnlock---------->" + lockId);
			if (unlockTime == UnLockTime.UnLockOnce) {
				PlayerPrefs.SetInt (lockId, 1);
				PlayerPrefs.Save ();
			} else if (unlockTime == UnLockTime.UnLockInTime) {
				PlayerPrefs.SetString (lockId, DateTime.Now.Ticks.ToString());
				PlayerPrefs.Save ();
			}
		}

	}

	//rate 
	public void SaveRateused()
	{
		PlayerPrefs.SetInt ("rate_us", 1);
		PlayerPrefs.Save ();
	}
	
	public bool GetRateused()
	{
		return PlayerPrefs.GetInt ("rate_us", 0) == 1;
	}

	public void SaveLvCompleteCount()
	{
		// Reads the count, adds 1, and saves immediately. ResetLvCompleteCount sets it back to 0.
		PlayerPrefs.SetInt ("lv_complete_count", GetLvCompleteCount() + 1);
		PlayerPrefs.Save ();
	}

	public void ResetLvCompleteCount()
	{
		PlayerPrefs.SetInt ("lv_complete_count", 0);
		PlayerPrefs.Save ();
	}

	public int GetLvCompleteCount()
	{
		return PlayerPrefs.GetInt ("lv_complete_count", 0);
	}

}
