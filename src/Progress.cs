/*
 * Moves a progress bar by sliding m_bar along local x from the position saved in Awake, offset by
 * its width times percent over 100. UpdatePercent picks the path by m_type. Normal runs a
 * coroutine that adds one percent per tick and drops a check icon under m_check at each milestone
 * of m_sectionPercent. BadTime and Manual tween straight to the given percent and, on the first
 * tweened move that reaches m_okPercent, show the ok icon. UpdateManualPercent places the bar at
 * once and passes milestones itself, while StopUpdate halts the coroutine or pauses BadTime tweens
 * and Reset restores bar, icons, counters and callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Progress : MonoBehaviour {
	public GameObject m_bar;
	public GameObject m_check;
	public ProgressType m_type;
	public Texture2D m_checkTexture;				//打钩图标
	public VoidDelegateInt onProgressSectionCallback;
	public VoidDelegate onProgressFinishCallback;
	/// <summary>
	/// Milestones in percent, tested one at a time in array order: only the entry at m_curSection
	/// is checked.
	/// </summary>
	public int[] m_sectionPercent = new int[] {25, 50, 75};
	private int m_delt = 1;
	/// <summary>
	/// Seconds per one-percent tick in Normal mode; in BadTime and Manual it is the whole tween
	/// time, and zero makes UpdateBadPercent snap.
	/// </summary>
	private float m_duration = 0.1f;
    
	//cleantime专用字段
	public int m_okPercent;
	public Texture2D m_okTexture;				//绿色对号
	/// <summary>
	/// Set once the ok icon is scheduled, so it appears only on the first crossing of m_okPercent;
	/// only Reset clears it.
	/// </summary>
	private bool m_ok;

	private int m_percent;
	private int m_curSection;
	private Vector3 m_defautPos;

	public enum ProgressType {
		Normal,
		BadTime,		//hometime 的进度条 ，有停止动画
		Manual				//手动
	}

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	}

	void Awake() {
		// The zero-percent origin: every target position adds its offset to this, and Reset
		// returns here.
		m_defautPos = m_bar.transform.localPosition;
		Debug.LogWarning("=========m_defautPos========" + m_defautPos);
	}

	IEnumerator UpdatePercent()
	{		
		while (true) {
			m_percent += m_delt;

			// A 200-wide bar at 30 percent sits 60 units right of the origin, using m_bar's own
			// rect width.
			Vector3 pos = new Vector3 (1f * m_bar.transform.GetComponent<RectTransform> ().rect.width * m_percent / 100, 0);
			pos+=m_defautPos;

			Sequence seq = DOTween.Sequence();
			// Tweening 0.02 s shorter than the wait lets each move and its callback finish before
			// the next tick increments m_percent.
			seq.Append(m_bar.transform.DOLocalMove(pos,m_duration - 0.02f));
			
			if (m_curSection < m_sectionPercent.Length) {
				seq.AppendCallback(delegate {
					// The callback reads m_percent when it runs; with a step of 1 this holds only
					// when the milestone equals the current percent.
					if (m_sectionPercent [m_curSection] >= m_percent && m_sectionPercent [m_curSection] < m_percent + m_delt) {
						m_curSection++;
						
						AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_magic_effect);

						GameObject star = new GameObject("star" + m_curSection);
						star.AddComponent<Image>();
						Image image = star.GetComponent<Image>();
						if (m_checkTexture) {
							image.sprite = Sprite.Create(m_checkTexture, new Rect(0, 0, m_checkTexture.width, m_checkTexture.height), Vector2.one*0.5f, 100F);
							image.GetComponent<RectTransform>().sizeDelta = new Vector2(m_checkTexture.width, m_checkTexture.height);
						}
						star.transform.SetParent(m_check.transform, false);
						star.transform.position = m_bar.transform.position;

						if (null != onProgressSectionCallback) {
							onProgressSectionCallback(m_curSection);
						}
					}				
				});
			}			

			if (m_percent >= 100) {
				StopCoroutine("UpdatePercent");

				if (null != onProgressFinishCallback) {
					onProgressFinishCallback();
				}
			}
			yield return new WaitForSeconds(m_duration);
		}
	}

	public void UpdateManualPercent(float percent) {
		Debug.Log ("==========UpdateManualPercent==========="+percent);
		if(percent > 100 ){
			if(m_percent >= 100){
				return;
			}
			percent = 100;
		}
		// A call with exactly 100 reaches the finish callback every time; values above 100 reach
		// it only on the first arrival and are ignored after that.
		if(percent == 100 && null != onProgressFinishCallback){
			onProgressFinishCallback();
		}
		Debug.Log ("==========percent===="+percent);
		Vector3 pos = new Vector3 (1f * m_bar.transform.GetComponent<RectTransform> ().rect.width * percent / 100, 0);
		pos+=m_defautPos;		
		m_percent = (int)percent;
	
		m_bar.transform.localPosition = pos;
		
		if (m_curSection < m_sectionPercent.Length) {
			// Only one milestone can be passed per call: the next one once percent has reached it,
			// also when a jump steps over it.
			if (m_sectionPercent [m_curSection] < m_percent + m_delt) {
				// With milestones 25, 50 and 75, a jump from 0 to 60 passes 25 only; a second call
				// at 60 then passes 50.
				m_curSection++;						
				AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_magic_effect);			
				GameObject star = new GameObject("star" + m_curSection);
				star.AddComponent<Image>();
				Image image = star.GetComponent<Image>();
				if (m_checkTexture) {
					image.sprite = Sprite.Create(m_checkTexture, new Rect(0, 0, m_checkTexture.width, m_checkTexture.height), Vector2.one*0.5f, 100F);
					image.GetComponent<RectTransform>().sizeDelta = new Vector2(m_checkTexture.width, m_checkTexture.height);
				}
				star.transform.SetParent(m_check.transform, false);
				star.transform.position = m_bar.transform.position;
				
				if (null != onProgressSectionCallback) {
					onProgressSectionCallback(m_curSection);
				}
			}				
		}else if(m_curSection > m_sectionPercent.Length){
			if(null != onProgressFinishCallback){
				onProgressFinishCallback();
			}
		}
	}
	
	/// <summary>
	/// Tweens the bar to m_percent over m_duration, splitting the move at m_okPercent the first
	/// time a tweened call reaches or passes it.
	/// </summary>
	void UpdateBadPercent() {
		Debug.Log("=========UpdateBadPercent========" + m_bar.transform.GetComponent<RectTransform>().rect.width);

		Vector3 pos = new Vector3(m_bar.transform.GetComponent<RectTransform>().rect.width * m_percent / 100, 0);
		Debug.Log("==========pos =======" + pos);
		pos+=m_defautPos;

		Debug.Log("==========pos =======" + pos);
		if (m_duration == 0) {
			m_bar.transform.localPosition = pos;
		} else {
			if(m_percent < m_okPercent)
				m_bar.transform.DOLocalMove(pos,m_duration).SetId("barmove0").SetEase(Ease.InOutSine);
			else{
				//先移动到okpercent，再显示ok，再移动肯定的部分		
				Sequence seqbarmove = DG.Tweening.DOTween.Sequence();
				if(!m_ok)
				{
					m_ok = true;
					// Time is split in proportion to percent: duration 2 s, ok at 60 and target 80
					// give 1.5 s to the ok mark and 0.5 s for the rest.
					float okDuration = m_duration * (1f * m_okPercent /m_percent);
					Vector3 posOK = new Vector3(m_bar.transform.GetComponent<RectTransform>().rect.width * m_okPercent / 100, 0);
					posOK+=m_defautPos;

					seqbarmove.SetId("seqbarmove");
					Debug.Log("==========posOK =======" + posOK);
					Debug.Log("==========okDuration =======" + okDuration);
					Debug.Log("==========m_duration =======" + m_duration);
					seqbarmove.Append(m_bar.transform.DOLocalMove(posOK,okDuration).SetId("barmove2").SetEase(Ease.InOutSine));
					seqbarmove.AppendCallback(delegate
					{
						Texture2D okTexture = m_okTexture;
						if (okTexture) {
							GameObject ok = new GameObject("ok");
							ok.AddComponent<Image>();
							Image image = ok.GetComponent<Image>();
							image.sprite = Sprite.Create(okTexture, new Rect(0, 0, okTexture.width, okTexture.height), Vector2.one*0.5f, 100F);
							image.GetComponent<RectTransform>().sizeDelta = new Vector2(okTexture.width, okTexture.height);
							ok.transform.SetParent(m_check.transform, false);
							ok.transform.position = m_bar.transform.position;
							
							Sequence seq = DOTween.Sequence();
							seq.Append(ok.transform.DOScale(new Vector3(1.2f,1.2f,1.2f),0.2f));
							seq.Append(ok.transform.DOScale(new Vector3(1f,1f,1f),0.1f));
						}	
					});	
					//继续移动
					if(m_percent != m_okPercent){
						seqbarmove.Append(m_bar.transform.DOLocalMove(pos,m_duration * (m_percent - m_okPercent)/m_percent).SetId("barmove3").SetEase(Ease.InOutSine));
					}
				}else{
					Debug.Log("==========m_duration =======" + m_duration);
					m_bar.transform.DOLocalMove(pos,m_duration).SetId("barmove1").SetEase(Ease.InOutSine);
				}
			}
		}			
	}

	public void UpdatePercent(int percent, float dt = 0) {
		Debug.Log("=========m_type========" + m_type);
		if (m_type == ProgressType.Normal) {
			m_delt = 1;
			// dt is the time for the whole run to 100: dt of 5 gives 100 ticks of 0.05 s. The
			// percent argument is not used in this mode.
			m_duration =  1f * dt / (100 / m_delt);
			StartCoroutine("UpdatePercent");
		} else if(m_type == ProgressType.BadTime) {
			//hometime 的进度条  
			m_percent = percent;
			m_duration = dt;
			UpdateBadPercent();
		}else if(m_type == ProgressType.Manual)
		{
			m_percent = percent;
			m_duration = dt;
			UpdateBadPercent();
		}
	}

	/// <summary>
	/// Manual mode has no branch here, so its tweens keep running.
	/// </summary>
	public void StopUpdate() {
		Debug.Log("=========StopUpdate========");
		if (m_type == ProgressType.Normal) {
			StopCoroutine("UpdatePercent");
		} else if(m_type == ProgressType.BadTime) {
			m_bar.transform.DOPause();
			DG.Tweening.DOTween.Pause("seqbarmove");
			DG.Tweening.DOTween.Pause("barmove0");
			DG.Tweening.DOTween.Pause("barmove1");
			DG.Tweening.DOTween.Pause("barmove2");
			DG.Tweening.DOTween.Pause("barmove3");
		}
	}

	public void Reset() {
		Debug.LogWarning("=========Reset========" + m_defautPos);
		m_bar.transform.localPosition = m_defautPos;
		foreach (Transform child in m_check.transform) {
			GameObject.Destroy(child.gameObject);
		}
		// Callbacks have to be assigned again after Reset.
		onProgressSectionCallback = null;
		onProgressFinishCallback = null;
		m_percent = 0;
		m_curSection = 0;
		m_ok = false;
	}

	public delegate void VoidDelegate();

	public delegate void VoidDelegateInt(int section);
}
