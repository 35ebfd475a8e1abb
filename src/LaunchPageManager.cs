/*
 * Sets frame rate and touch mode, copies one store's trimmed purchase ids into UnlockManager's
 * static fields, then after a short pause applies saved audio settings and opens the persistent
 * Loading overlay aimed at HomeScene. The iOS ids are written and Init runs first; on Android a
 * platform code read through AndroidHelper picks the google play or the amazon group to overwrite
 * them.
 */
using UnityEngine;                                                                                                                                            
using System.Collections;
using UnityEngine.SceneManagement;

public class LaunchPageManager : MonoBehaviour
{
	[Header ("ios iap id")]
	public string ios_full_version = string.Empty;        
	public string ios_all_content = string.Empty;        
	public string ios_all_level = string.Empty;     
	public string ios_no_ads = string.Empty; 

	[Header ("google play iap id")]
	public string gp_full_version = string.Empty;        
	public string gp_all_content = string.Empty;        
	public string gp_all_level = string.Empty;     
	public string gp_no_ads = string.Empty; 

	[Header ("amazon iap id")]
	public string amazon_full_version = string.Empty;        
	public string amazon_all_content = string.Empty;        
	public string amazon_all_level = string.Empty;     
	public string amazon_no_ads = string.Empty; 

	[Header("Other")]
	[Range (0.1f, 1.0f)]
	public float bgVolume = 1.0f;

	IEnumerator Start ()
	{
		// 帧频
		Application.targetFrameRate = 60;
		Input.multiTouchEnabled = false;

		// Trim strips stray whitespace entered in the inspector fields.
		UnlockManager.full_version = ios_full_version.Trim ();
		UnlockManager.all_content = ios_all_content.Trim ();
		UnlockManager.all_level = ios_all_level.Trim ();
		UnlockManager.no_ads = ios_no_ads.Trim ();
		UnlockManager.instance.Init ();
		if (Application.platform == RuntimePlatform.Android) {
			int iapPlatform = AndroidHelper.getIapManagerAndroidObject().GetStatic<int>("platformCode");
			// Code 32 selects the google play ids; any other code selects the amazon ids.
			if (iapPlatform == 32) {
				UnlockManager.full_version = gp_full_version.Trim ();
				UnlockManager.all_content = gp_all_content.Trim ();
				UnlockManager.all_level = gp_all_level.Trim ();
				UnlockManager.no_ads = gp_no_ads.Trim ();
			} else {
				UnlockManager.full_version = amazon_full_version.Trim ();
				UnlockManager.all_content = amazon_all_content.Trim ();
				UnlockManager.all_level = amazon_all_level.Trim ();
				UnlockManager.no_ads = amazon_no_ads.Trim ();
			}
		}

			yield return new WaitForSeconds (0.12f);
				// The saved value is 0 or 1, and a missing key falls back to 1, full volume.
				AudioListener.volume = PlayerPrefs.GetInt ("audio", 1);
				AudioManager.Instance.bgMusicVolume = bgVolume;
				Loading loading = Loading.Create ("HomeScene", 0f);
				// Setting these right after Create works because the overlay's Start, which reads
				// them, runs on a later frame.
				loading.nextScene = "HomeScene";
				loading.nextDelay = 0f;
				Debug.Log ("=============launch========");
	}
}
