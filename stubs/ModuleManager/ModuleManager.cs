// Stand-in for the analytics / cross-promotion module SDK: entering a module (a screen) prints
// its name; no cross-promotion is shown.
using UnityEngine;

public class ModuleManager
{
    private static ModuleManager m_instance;

    public static ModuleManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new ModuleManager();
            }
            return m_instance;
        }
    }

    public void EnterModule(string moduleName, bool isShowCBCP = false)
    {
        if (Engine.output != null)
        {
            Engine.output("[module] " + moduleName + (isShowCBCP ? " (cross-promo allowed)" : ""));
        }
    }
}
