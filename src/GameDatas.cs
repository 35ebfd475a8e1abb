/*
 * Keeps the player's current choices and shared runtime data alive across scene loads in one
 * persistent component. Instance creates a host GameObject on first use, and Awake registers the
 * first copy as the instance, marks it DontDestroyOnLoad and destroys the GameObject of any later
 * duplicate.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameDatas : MonoBehaviour
{
    public int[] m_flavorsIndex = new int[4] { 0,1,2,3};
    public int m_packageIndex;
    public int m_flavorIndex; 
    public int m_shapeIndex;
    public int m_patternIndex;
    public int m_creamIndex;
    /// <summary>
    /// The straw and spoon indices start at -1 rather than 0, so any real index can be told apart
    /// from the initial value.
    /// </summary>
    public int m_strawIndex = -1;
    public int m_spoonIndex = -1;
    public bool m_pushBack = false;
    public int m_cupIndex;
    public int m_blenderIndex;
    public int m_count = 0;
    public int m_juiceMachineGroup;
    public GameObject m_preSceneObj;
    public Vector3 m_syrupPos;
    public int[] m_cupsIndex = new int[3];
    public List<int> m_icecreamUnlock = new List<int>();
    public List<int> m_juiceUnlock = new List<int>();

    public Dictionary<string, Texture2D> m_captureDic = new Dictionary<string, Texture2D>();
    /// <summary>
    /// Destroys every captured texture before emptying the dictionary, so the textures don't
    /// outlive their entries.
    /// </summary>
    public void ClearCaptureDic()
    {
        foreach (var item in m_captureDic)
        {
            DestroyObject(item.Value);
        }
        m_captureDic.Clear();
    }


    private static GameDatas m_instance;

    public static GameDatas Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject obj = new GameObject("[GameDatas]");
                return obj.AddComponent<GameDatas>();
            }
            else
            {
                return m_instance;
            }
        }
    }

    private void Awake()
    {
        if (m_instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        m_instance = this;
        GameObject.DontDestroyOnLoad(this.gameObject);
    }

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Pressing Delete in any scene while this object exists wipes all saved PlayerPrefs data.
        if (Input.GetKeyDown(KeyCode.Delete))
        {
            PlayerPrefs.DeleteAll();
            print("清空了PlayerPrefs");
        }
    }
}
