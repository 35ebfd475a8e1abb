/*
 * Overlay that removes itself when the LockIcon on the same object reports its content unlocked,
 * either at Start or later through UnlockedAction; clicks forward to the icon's Requeset.
 */
using UnityEngine;

public class RewardLockLayer : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        LockIcon comp = transform.GetComponent<LockIcon>();
        if (!UnlockManager.instance.Islocked(comp.unlockContent, comp.unlockType, comp.unlockTime, comp.id))
        {
            // Destroy is deferred to the end of the frame, so the rest of Start still runs.
            Destroy(gameObject);
        }
        comp.UnlockedAction += (LockIcon LockIcon) =>
        {
            Destroy(gameObject);
        };
        EventTriggerListener.Get(gameObject).showEffect = false;
        EventTriggerListener.Get(gameObject).OnClick += (go, eventData) =>
        {
            comp.Requeset();
        };
    }

    // Update is called once per frame
    void Update()
    {

    }
}
