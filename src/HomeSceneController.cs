/*
 * Runs the home scene's intro and leaves a looping light effect behind. Start wires the UI click
 * handler and chains two callbacks: the logo's show-end plays a voice line and opens the envelope,
 * and the envelope animation's finish turns on the light tween and shows the home UI layer. The
 * light tween is tagged "light", which OnDestroy uses to stop it.
 */
using UnityEngine;
using DG.Tweening;

public class HomeSceneController : GamePageManager
{
    public GameObject m_logo;
    public GameObject m_envelope;
    public GameObject m_light;

    protected override void Start()
    {
        // Set before base.Start() runs.
        m_showHomeBtn = false;
        base.Start();
        m_gameUI.GetComponent<GameUIManager>().onClick = OnUIButtonClick;
        m_logo.GetComponent<UIEffect>().OnShowEnd += ()=>
        {
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_home_them);
            OpenEnvelope();
            
        };
        // The second argument is true unless ads were removed by in-app purchase.
        ModuleManager.Instance.EnterModule("food1.0_home", !PluginManager.Instance.IsAdRemovedByIAP);

        AudioManager.Instance.PlayBgMusic(SoundConifgs.Bgm_home);
    }

    void OnUIButtonClick(GameObject go)
    {

    }

    void OpenEnvelope()
    {
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_plastic_bag,0.3f);
        m_envelope.GetComponent<AnimationHelp>().PlayAnimation();
        // The callback is assigned after PlayAnimation(), so it must still be in place when that
        // animation finishes.
        m_envelope.GetComponent<AnimationHelp>().finishCallback = delegate {
            m_light.SetActive(true);
            Sequence seq = DOTween.Sequence();
            // Half a turn to -180, then half a turn more, so each loop spins the light once round
            // while it pulses between 0.7 and full alpha.
            seq.Append(m_light.transform.DOLocalRotate(new Vector3(0, 0, -180), 2));
            // Join makes the 1-second fade run alongside the first half of the 2-second rotation.
            seq.Join(m_light.GetComponent<SpriteRenderer>().DOFade(0.7F, 1));
            seq.Append(m_light.transform.DOLocalRotate(new Vector3(0, 0, -180), 2, RotateMode.LocalAxisAdd));
            seq.Join(m_light.GetComponent<SpriteRenderer>().DOFade(1, 1));
            // SetLoops(-1) repeats forever, so only the Kill in OnDestroy ends it.
            seq.SetLoops(-1).SetId("light");
            m_gameUI.GetComponent<GameUIManager>().ShowUILayer(GameUIManager.GameUIType.HomeUI);
            
            
        };
    }

    protected override void OnDestroy()
    {
        DOTween.Kill("light");
        base.OnDestroy();
    }
}
