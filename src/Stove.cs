using UnityEngine;
using System.Collections;
using DG.Tweening;
using DG;
/// <summary>
/// 初始化锅的状态
/// </summary>
public class Stove : MonoBehaviour
{
	public delegate void SwitchEvent(bool on);
	public SwitchEvent onSwitchCallback;

	public GameObject m_switch;
	public GameObject m_fire;

	private bool m_switchEnable;
	public bool SwitchEnable
	{
		get
		{
			return m_switchEnable;
		}
		set
		{
			m_switchEnable = value;
		}
	}

	private bool m_isOn;
	void Start ()
	{
		m_fire.SetActive(false);
	}

	void Update ()
	{
	}

	public void OnSwitchClick()
	{
		if (!m_switchEnable) {
			return;
		}
		m_isOn = !m_isOn;
		// The switch locks after every toggle; callers must set SwitchEnable again before the next
		// click works.
		m_switchEnable = false;
		if (m_isOn) {
			m_fire.SetActive(true);
			StartCoroutine("PlayFireAnimation");

			m_fire.GetComponent<SpriteRenderer>().color = Color.gray;
		} else {
			// Restores scale 1 because stopping the coroutine leaves any running scale tween
			// mid-pulse.
			StopCoroutine("PlayFireAnimation");
			m_fire.transform.localScale = new Vector3(1,1,1);
			m_fire.SetActive(false);

			m_fire.GetComponent<SpriteRenderer>().color = Color.white;
		}
		if (onSwitchCallback != null) {
			onSwitchCallback.Invoke (m_isOn);
		}
	}

	/// <summary>
	/// Each loop waits 0.3 s, then plays a 2.3 s pulse (0.3 s lead, 1 s up to 1.1, 1 s down) to its
	/// end before the next one starts.
	/// </summary>
	IEnumerator PlayFireAnimation()
	{
		while (true) {
			yield return new WaitForSeconds (0.3f);
			Sequence seq = DOTween.Sequence();
			seq.Append(m_fire.transform.DOScale(1.1f, 1.0f).SetEase(Ease.Linear));
			seq.Append(m_fire.transform.DOScale(1f, 1.0f).SetEase(Ease.Linear));
			seq.PrependInterval(0.3f);
			seq.Play();
			yield return seq.WaitForCompletion();
		}
	}
}
