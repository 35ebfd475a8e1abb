/*
 * Drives a juice dispenser sprite. UpdateFlavor picks a flavor and loads its tag and juice images.
 * SetMachineEnable switches between a usable handle and the new button, and OpenMachine slides the
 * tag up or back. Pressing the handle runs OnHandleDown, which notifies listeners and nudges the
 * handle. DoStartAddJuice starts a draining coroutine, a looping pour sound and a pour particle,
 * and OnHandleUp stops all three. The juice level is the local y of m_juice: 0 is full and -2.2 is
 * empty.
 */
using System;
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class JuiceMachine : MonoBehaviour
{
    public GameObject m_juice;
    public GameObject m_handleButton; 
    public GameObject m_newButton;
    public GameObject m_Tag; 
    public GameObject m_particle;

    public string m_pathPre;
    public string m_particlePathPre = "milkshake";
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate OnJuiceHandleDown;
    public VoidDelegate OnJuiceHandleUp;
    public VoidDelegate OnJuiceNewClick;
    /// <summary>
    /// Drop per 0.1 second tick of DoDrainJuice. At 0.01 the level falls 0.1 units a second, so a
    /// full glass at 0 reaches the empty mark of -2.2 in 22 seconds.
    /// </summary>
    public float m_drainV = 0.01f;
    private bool m_machineEnable = true;
    private int m_flavorIndex = -1;
    private GameObject m_curParticle = null;
    /// <summary>
    /// Set when the flavor changes, so the next DoStartAddJuice builds a particle with the new
    /// texture instead of reusing the old one.
    /// </summary>
    private bool m_newParticle = false;
    private Vector3 m_tagPosition;

    public int flavorIndex
    {
        get { return m_flavorIndex; }
        set { m_flavorIndex = value; }
    }

    void Start()
    {
        // Rest position of the tag. OpenMachine moves relative to it, so Start must run before
        // OpenMachine.
        m_tagPosition = m_Tag.transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {

    }


    public void UpdateFlavor(int index)
    {
        // Choosing the current flavor again does nothing, so the images are not reloaded and the
        // existing particle is kept.
        if(m_flavorIndex == index)
        {
            return;
        }
        m_newParticle = true;
        m_flavorIndex = index;      

        Debug.Log("================m_Tag==========" + m_pathPre+"flavor"+(index+1)+".png");
        Debug.Log("================m_juice==========" + m_pathPre + "juice" + (index + 1) + ".png");

        // Files are numbered from 1, so index 0 loads m_pathPre + "flavor1.png" and "juice1.png".
        // Both load in coroutines and appear later, not when this method returns.
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre+"flavor"+(index+1)+".png", m_Tag));
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + "juice" + (index + 1) + ".png", m_juice));
    }

    public void SetMachineEnable(bool enable = true)
    {
        m_machineEnable = enable;
        // Enabling hides the new button and the machine's own sprite and lets the handle take
        // touches; disabling does the reverse.
        if (m_machineEnable)
        {
            m_newButton.SetActive(false);
            gameObject.GetComponent<SpriteRenderer>().enabled = false;
            m_handleButton.GetComponent<SpriteTouch>().enabled = true;
        }
        else
        {
            m_newButton.SetActive(true);
            gameObject.GetComponent<SpriteRenderer>().enabled = true;
            m_handleButton.GetComponent<SpriteTouch>().enabled = false;
        }
    }

    public void SetHandleEnable(bool enable = true)
    {
        m_handleButton.GetComponent<SpriteTouch>().enabled = enable;
    }

    public void OpenMachine(bool open = true, bool animation = true)
    {
        if (open)
        {
            if (animation)
            {
                // While open, the tag sits 10 units above its rest position and is drawn on the
                // MakeFront layer.
                m_Tag.GetComponent<SpriteRenderer>().sortingLayerName = "MakeFront";
                m_Tag.transform.DOLocalMove(m_tagPosition + new Vector3(0, 10f, 0), 1f);
            }
            else
            {
                m_Tag.transform.localPosition = m_tagPosition + new Vector3(0, 10f, 0);
                m_Tag.GetComponent<SpriteRenderer>().sortingLayerName = "MakeFront";
            }
        }
        else
        {
            if (animation)
            {
                var seq = DOTween.Sequence();
                seq.Append(m_Tag.transform.DOLocalMove(m_tagPosition, 1f));
                // The layer returns to Default only after the tween ends, so the tag stays in
                // front while it slides down.
                seq.AppendCallback(()=> {
                    m_Tag.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
                });
            }
            else
            {
                m_Tag.transform.localPosition = m_tagPosition;
                m_Tag.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
            }
        }
    }

    public void setJuiceEmpty(bool empty = true)
    {
        if (empty)
        {
            m_juice.transform.localPosition = new Vector3(0, -2.2f, 0);
        }
        else
        {
            m_juice.transform.localPosition = new Vector3(0, 0f, 0);
        }
    }

    public void AddJuice(float dt = 3f)
    {
        m_juice.transform.DOLocalMove(new Vector3(0, 0, 0), dt);
    }


    public void DoStartAddJuice()
    {
        // Started by name so that StopCoroutine("DoDrainJuice") in OnHandleUp can stop it; Unity
        // stops a coroutine started by name only through its name.
        StartCoroutine("DoDrainJuice");      
        AudioManager.Instance.PlayMusic(SoundConifgs.Sound_pouring_juice,1f,true);

        if (m_newParticle)
        {
            if (!!m_curParticle)
            {
                UnityEngine.Object.Destroy(m_curParticle);
            }
            m_curParticle = UnityEngine.Object.Instantiate(Resources.Load("Prefab/PourJuice") as GameObject);
            m_curParticle.GetComponent<Particle2DSystem>().configValues.texture = Resources.Load("Texture/" + m_particlePathPre + (m_flavorIndex + 1)) as Texture;
            // Placed under m_particle's parent, at its world position and with its sorting order,
            // so it shows where that template would.
            m_curParticle.transform.SetParent(m_particle.transform.parent,false);
            m_curParticle.SetActive(true);
            m_curParticle.transform.position = m_particle.transform.position;
            m_curParticle.GetComponent<Particle2DSystem>().sortingOrder = m_particle.GetComponent<Particle2DSystem>().sortingOrder;
            m_curParticle.GetComponent<Particle2DSystem>().playOnAwake = true;
            m_curParticle.GetComponent<Particle2DSystem>().Play();
        }
        else
        {
            // Reuses the particle built by an earlier call, so one must already exist here.
            m_curParticle.SetActive(true);            
            m_curParticle.GetComponent<Particle2DSystem>().playOnAwake = true;
            m_curParticle.GetComponent<Particle2DSystem>().Play();
        }
        m_newParticle = false;
    }
         
    public void OnHandleDown()
    {
        Debug.Log("=========OnHandleDown======");
        if (OnJuiceHandleDown != null)
        {
            OnJuiceHandleDown(gameObject);          
        }
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_press_keyboard);
        // Pressed down by 0.1 units, and OnHandleUp adds the same amount back, so each down needs
        // a matching up for the handle to return to place.
        m_handleButton.transform.localPosition += new Vector3(0, -0.1f, 0);
    }
    public void OnHandleUp()
    {
        Debug.Log("=========OnHandleUp======");
        if (OnJuiceHandleUp != null)
        {
            OnJuiceHandleUp(gameObject);
        }
        m_handleButton.transform.localPosition += new Vector3(0, 0.1f, 0);

        StopCoroutine("DoDrainJuice");

        // The bool test is false for both null and a destroyed Unity object.
        if (!!m_curParticle)
        {
            m_curParticle.GetComponent<Particle2DSystem>().Stop();
        }

        AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_pouring_juice);
    }
    public void OnNewButtonClick()
    {
        Debug.Log("=========OnNewButtonClick======");
        if (OnJuiceNewClick != null)
        {
            OnJuiceNewClick(gameObject);
        }
    }

    /// <summary>
    /// Runs until stopped by name, lowering the juice by m_drainV every 0.1 seconds.
    /// </summary>
    public IEnumerator DoDrainJuice()
    {
        while(true)
        {
            m_juice.transform.localPosition += new Vector3(0, -m_drainV, 0);
            yield return new WaitForSeconds(0.1f);
        }
    }
}
