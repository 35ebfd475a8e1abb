// Stand-in for the Android bridge helper: hands out the Java IAP manager class, whose static
// platformCode names the store.
using UnityEngine;

public static class AndroidHelper
{
    public static AndroidJavaObject getIapManagerAndroidObject()
    {
        return new AndroidJavaObject("IapManager");
    }
}
