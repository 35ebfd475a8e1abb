/*
 * Plays an egg-cracking sequence. The egg moves to the target's position plus crackOffset, jumps
 * twice there, slides to targetOffset, then starts an AnimationHelp frame animation and can fade
 * out and destroy itself. Start must run first so AnimationHelp exists. The static isCracking flag
 * is shared by all instances and is true only while the movement plays; onCracking fires as the
 * animation starts and onCrackFinish at the very end.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CrackEgg : MonoBehaviour
{

    public delegate void VoidDelegate();
    public GameObject target;
    public GameObject triggle;

    public String crackAnimationPath;
    public Vector3 crackOffset = Vector3.zero;
    public Vector3 targetOffset = Vector3.zero;
    public int crackAnimationBegin = 1;
    public int crackAnimationEnd = 2;
    public float crackTime = 1f;
    public float tweenTimeDisappear = 1f;
    public bool disAppearAffterEffect = true;

    public static bool isCracking = false;
    public VoidDelegate onCracking;
    public VoidDelegate onCrackFinish;

    void Start()
    {
        gameObject.AddComponent<AnimationHelp>();

        gameObject.GetComponent<AnimationHelp>().SetAnimationList(crackAnimationPath, crackAnimationBegin, crackAnimationEnd, true);

        // Splits crackTime by end + 2 − begin: with begin 1, end 2 and crackTime 1, that is 3
        // parts of about 0.33 s.
        gameObject.GetComponent<AnimationHelp>().m_duration = crackTime / Mathf.Abs(crackAnimationEnd + 2 - crackAnimationBegin);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void DoCrackEgg()
    {
        isCracking = true;
        //跳动的位置

        var seq = DOTween.Sequence();

        var startPos = target.transform.position;
        seq.Append(gameObject.transform.DOMove(startPos + crackOffset, 0.5f));
        // Jump power 1, two hops over 1 s, landing back on the same point.
        seq.Append(gameObject.transform.DOJump(startPos + crackOffset, 1f, 2, 1f));

        seq.Append(gameObject.transform.DOMove(startPos + targetOffset, 0.5f));

        seq.AppendCallback(() =>
               {
                   isCracking = false;
                   if (onCracking != null)
                   {
                       onCracking();
                   }
                   gameObject.GetComponent<AnimationHelp>().PlayAnimation();
               });

        seq.AppendInterval(crackTime);

        if (disAppearAffterEffect)
        {
            seq.Append(gameObject.GetComponent<SpriteRenderer>().DOFade(0f, .2f));
        }

        // The callback runs after the fade, so onCrackFinish is called whether or not the object
        // is destroyed.
        seq.AppendCallback(() =>
   {

       if (disAppearAffterEffect)
       {
           Destroy(gameObject.gameObject);
       }
       if (onCrackFinish != null)
       {
           onCrackFinish();
       }
   });
    }
}
