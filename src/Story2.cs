/*
 * Plays the second story scene. The background flies in from (-8, 8) while spinning and growing to
 * full size. Each item then pops in turn with a sound, and the first six slide in from the sides
 * with a particle burst. Narration is queued at fixed delays.
 */
using UnityEngine;
using DG.Tweening;

public class Story2 : BaseLayer {
    public GameObject[] m_items;
    public GameObject m_bg;
    protected override void Start() {
        base.Start();
        Vector3 pos = m_bg.transform.position;
        // The original position is saved first so the move can return the background there.
        m_bg.transform.position = new Vector3(-8,8,0);
        m_bg.transform.localScale = Vector3.zero;
        var seq = DOTween.Sequence();
        seq.Append(m_bg.transform.DOMove(pos, 0.8f));
        // -1080 degrees is three full turns, done in 0.5 s while the move and scale take 0.8 s.
        seq.Join(m_bg.transform.DOLocalRotate(new Vector3(0,0,-1080f),0.5f,RotateMode.FastBeyond360));
        seq.Join(m_bg.transform.DOScale(Vector3.one,0.8f));
        // Appended before the item loop, so Next shows as soon as the background lands, while the
        // items go on appearing.
        seq.AppendCallback(()=> {
            m_gameUI.ShowButton("Btn_Next",true);
        });

        for(int i = 0; i < m_items.Length; i++) {
            GameObject go = m_items[i];
            Vector3 itemPos = go.transform.position;
            // Only the first six items slide: even indices start 8 units left, odd ones 8 units
            // right. Later items only scale.
            if(i < 6) {
                if(i%2 == 0) {
                    go.transform.position = itemPos + new Vector3(-8f,0f,0f);
                } else {
                    go.transform.position = itemPos + new Vector3(8f,0f,0f);
                }
            }
            // Waits grow with the index: item 0 waits 0.4 s, item 5 waits 0.9 s.
            seq.AppendInterval(0.4f+0.1f*i);
            if(i < 6) {
                seq.Append(go.GetComponent<SpriteRenderer>().DOFade(1,0.01f));
                seq.Append(go.transform.DOMove(itemPos,0.1f));
                seq.AppendInterval(0.01f);
                seq.AppendCallback(()=>{
                    // A single DecParticle child is reused; it is created on first use, then moved
                    // to each item and replayed.
                    Transform trans =  this.transform.Find("DecParticle");
                    GameObject particle = null;
                    if(trans) {
                        particle = trans.gameObject;
                    } else {
                        particle = GameObject.Instantiate(Resources.Load("Prefab/Dec")as GameObject);
                        particle.name = "DecParticle";
                        particle.transform.SetParent(this.transform);
                    }                    
                    particle.GetComponent<Particle2DSystem>().sortingLayerName = "UI";
                    particle.GetComponent<Particle2DSystem>().transform.position = go.transform.position;
                    particle.GetComponent<Particle2DSystem>().Play();
                });
            }
            seq.Append(go.transform.DOScale(Vector3.one, 0.1f));
            seq.AppendCallback(()=> {
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_popup);
            });
        }
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_story4,0.5f);
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_story5,4f);
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_story6,8.5f);
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_story7,13f);
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_story8,15f);
    }

    void Update() {
        
    }
}
