using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Tells whether the pointer counts as being on UI, so world-space touches can be skipped.
/// </summary>
public static class InputUtil
{
    /// <summary>
    /// Forces input to count as on UI while set, whatever is under the pointer.
    /// </summary>
    public static bool isOnUI = false;

    public static bool CheckMouseOnUI()
    {
        if (isOnUI)
        {
            return true;
        }

        EventSystem eventSystem = EventSystem.current;
        if (eventSystem == null)
        {
            return false;
        }

        return eventSystem.IsPointerOverGameObject();
    }
}
