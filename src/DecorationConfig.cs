/*
 * Turns fixed comma-separated string tables into two lookup dictionaries on a singleton that
 * survives scene loads. One dictionary holds decoration entries keyed by name; the other holds
 * per-package lists of decoration types with their icon names. Instance creates the holder object
 * on first access. Nothing is parsed until Init runs, so Decorations and DecorationTypes return
 * null until then and readers must wait for it.
 */
using UnityEngine;
using System.Collections.Generic;

public struct DecorationUtil
{
    public int beginIndex;
    public int totalCount;
    public int freeCount;
    public string typeName;
    public string typePath;

    /// <summary>
    /// Stores the four parsed values. typePath is set to empty here because a struct constructor
    /// must assign every field, and AddDecorationUtilSplit overwrites it right after.
    /// </summary>
    public DecorationUtil(string type, int begin, int total, int free)
    {
        this.beginIndex = begin;
        this.totalCount = total;
        this.freeCount = free;
        this.typeName = type;
        typePath = string.Empty;
    }
}

public struct DecorationTypeUtil
{
    public string typeName;
    public string iconName;
    public DecorationTypeUtil(string type, string icon)
    {
        this.typeName = type;
        this.iconName = icon;
    }
}
public class DecorationConfig : MonoBehaviour
{
    #region Const Define
    public const string m_packageCommon = "common";
    public const string m_packageSundae = "sundae";
    public const string m_packageIcecream = "icecream";
    public const string m_packageCupcake = "cupcake";
    public const string m_packageSlushy = "slushy";
    public const string m_packageYogurt = "yogurt";

    public const string m_candy = "candy";
    public const string m_sprikcle = "sprikcle";
    #endregion
    Dictionary<string, DecorationUtil> m_decorations;
    Dictionary<string, List<DecorationTypeUtil>> m_decorationTypes;
	/// <summary>
	/// Each entry is name,beginIndex,totalCount,freeCount with an optional fifth field for
	/// typePath. For example "slushy_cup,1,12,6,cup" gives a typePath of cup, while "candy,2,11,6"
	/// falls back to candy.
	/// </summary>
	public string[] m_decorationsStr = new string[]{"cupcake_flavor,1,10,5,flavor","cupcake_cream,1,10,5","cupcake_candy,1,10,5","cupcake_sprinkle,1,12,6",
        "cup,1,12,6","paint,1,5,3","slushy_cup,1,12,6,cup","icecream_flavor,1,10,5","icecream_syrup,1,10,5",
        "sundae_cup,1,8,4,cup","sundae_model,1,10,5,model","sundae_cotton,1,8,4","yogurt_cup,1,10,5,cup",

        "spoon,1,10,5","candy,2,11,6","sprinkle,1,12,6","fruit,1,13,6","stick,1,8,4","coating,1,12,6","syrup,1,12,6"};

    /// <summary>
    /// Each entry is typeName,iconName, with one array per package registered in Init under the
    /// package constant; the empty slushy array still yields an empty list under its key.
    /// </summary>
    public string[] m_commonTypeStr = new string[] { "candy,btn_candy", "sprinkle,btn_sprinkle" };
    public string[] m_slushyTypeStr = new string[] { };
    public string[] m_sundaeTypeStr = new string[] { "candy,btn_candy", "sprinkle,btn_sprinkle", "fruit,btn_fruit" };
    public string[] m_cupcakeTypeStr = new string[] { "candy,btn_candy", "sprinkle,btn_sprinkle", "fruit,btn_fruit" };
    public string[] m_yogurtTypeStr = new string[] { "candy,btn_candy", "sprinkle,btn_sprinkle", "fruit,btn_fruit", "spoon,btn_spoon" };
    public string[] m_icecreamTypeStr = new string[] { "candy,btn_candy", "sprinkle,btn_sprinkle", "fruit,btn_fruit", "syrup,btn_syrup" };
    
    public Dictionary<string, DecorationUtil> Decorations {
        get { return m_decorations; }
    }

    public Dictionary<string, List<DecorationTypeUtil>> DecorationTypes {
        get { return m_decorationTypes; }
    }

    static DecorationConfig m_instance;
    public static DecorationConfig Instance {
        get {
            // AddComponent runs Awake before returning, which stores the new component in
            // m_instance, so later calls take the cached path.
            if (m_instance==null) {
                GameObject obj = new GameObject("[DecorationConfig]");
                return obj.AddComponent<DecorationConfig>();
            }
            return m_instance;
        }
    }
    void Awake()
    {
        // A second copy destroys its own GameObject and leaves the first instance registered.
        if (m_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        m_instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void Init()
    {
        // Both dictionaries are recreated on every call, so the Add calls below, which throw on a
        // duplicate key, can only collide on duplicates inside the tables themselves.
        m_decorationTypes = new Dictionary<string, List<DecorationTypeUtil>>();
        m_decorations = new Dictionary<string, DecorationUtil>();

        AddDecorationTypeUtilSplit(m_packageCommon, m_commonTypeStr, ref m_decorationTypes);
        AddDecorationTypeUtilSplit(m_packageSundae, m_sundaeTypeStr, ref m_decorationTypes);
        AddDecorationTypeUtilSplit(m_packageCupcake, m_cupcakeTypeStr, ref m_decorationTypes);
        AddDecorationTypeUtilSplit(m_packageIcecream, m_icecreamTypeStr, ref m_decorationTypes);
        AddDecorationTypeUtilSplit(m_packageYogurt, m_yogurtTypeStr, ref m_decorationTypes);
        AddDecorationTypeUtilSplit(m_packageSlushy, m_slushyTypeStr, ref m_decorationTypes);

        AddDecorationUtilSplit(m_decorationsStr, ref m_decorations);
        // These two loops only write the parsed contents to the log.
        foreach (KeyValuePair<string, DecorationUtil> item in m_decorations )
        {
            DecorationUtil util = item.Value;
            Debug.Log("==="+"key=="+item.Key+"==="+util.totalCount);
        }
        foreach (KeyValuePair<string, List<DecorationTypeUtil>> item in m_decorationTypes )
        {
            List<DecorationTypeUtil> types = item.Value;
            Debug.Log("==type===");
            foreach( DecorationTypeUtil type in types){
                Debug.Log("=="+type.typeName);
            }
        }
    }

    /// <summary>
    /// Adds each entry under its first field. With fewer than four fields the size error is logged
    /// but parsing continues, so indexing fields[3] throws. A non-numeric count makes int.Parse
    /// throw, and fields past the fifth are ignored.
    /// </summary>
    void AddDecorationUtilSplit(string[] strArray, ref Dictionary<string, DecorationUtil> dic)
    {
        foreach (string element in strArray)
        {
            var fields = element.Split(',');
            if (fields.Length < 4)
            {
                Debug.Log("=====DecorationConfig.GetDecorationUtilSplit  Error :size ");
            }

            DecorationUtil util = new DecorationUtil(fields[0], int.Parse(fields[1]), int.Parse(fields[2]), int.Parse(fields[3]));
            if (fields.Length == 4) {
                util.typePath = util.typeName;
            }
            else {
                util.typePath = fields[4];
            } 
            dic.Add(fields[0] , util);
        }
    }
    /// <summary>
    /// Builds one list for the package key, keeping entry order; the key must not already be
    /// present, since Dictionary.Add throws on a duplicate.
    /// </summary>
    void AddDecorationTypeUtilSplit(string key, string[] strArray, ref Dictionary<string, List<DecorationTypeUtil>> dic)
    {
        List<DecorationTypeUtil> datas = new List<DecorationTypeUtil>();
        foreach (string element in strArray)
        {
            var fields = element.Split(',');
            // As above, a one-field entry still throws at fields[1] after the log.
            if (fields.Length < 2)
            {
                Debug.Log("=====DecorationConfig.AddDecorationTypeUtilSplit  Error :size ");
            }
            datas.Add(new DecorationTypeUtil(fields[0], fields[1]));
        }
        dic.Add(key, datas);
    }
}
