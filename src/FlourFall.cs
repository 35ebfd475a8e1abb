/*
 * Plays a looping falling-powder effect: while it runs, a coroutine spawns a batch of 20 sprites
 * from a Resources prefab every half second, and each sprite drops and fades in through a DOTween
 * sequence that destroys it when done. ShowAnimation and StopAnimation start and stop that
 * coroutine by its string name, which is what lets the stop call find it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class FlourFall : MonoBehaviour
{
    public int sortingOrder = 10;
    public string sortingLayerName = "Default";
    /// <summary>
    /// Spawn area in this object's local space: x is the horizontal centre, width the spread, y the
    /// starting height, and the height sets how far the sprites fall.
    /// </summary>
    public Rect powderRect;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ShowAnimation()
    {
        StartCoroutine("DoAnimation");
    }


    public void StopAnimation()
    {
        // Stops new batches only; sequences already started keep running and still destroy their
        // sprites.
        StopCoroutine("DoAnimation");
    }

    IEnumerator DoAnimation()
    {
        while(true)
        {
            for(int i=0;i<20;i++)
            {
                //粉内容的Prefab从资源文件中的加载
                GameObject obj=GameObject.Instantiate(Resources.Load("Prefab/FlourFall") as GameObject);
                obj.transform.SetParent(transform, false);
                //初始化的位置
                obj.transform.localPosition = new Vector2(powderRect.x + Random.Range(-powderRect.width / 2, powderRect.width / 2), powderRect.y + Random.Range(1, 10) * 0.01f);
                //刚刚生成之前颜色的透明度改为0，相当与隐藏
                Color c = obj.GetComponent<SpriteRenderer>().color;
                c.a = 0;
                obj.GetComponent<SpriteRenderer>().color = c;
                //设置生成图片的图层为sortingLayerName，图层顺序为5
                obj.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
                obj.GetComponent<SpriteRenderer>().sortingOrder = 5;
                //要在Y方向移动到的位置：粉末区域高度取负，加上粉内容prefab的高度和随机出来的0.1f-0.3f
                float targetY =-powderRect.size.y + obj.GetComponent<SpriteRenderer>().bounds.size.y + Random.Range(0.1f, 0.3f);

                Sequence seq = DOTween.Sequence();
                //下落的效果，针对生成出来的游戏物体的Y方向，移动到targetY，0.6f为动画的时间
                seq.Append(obj.transform.DOLocalMoveY(targetY, 0.6f))
                    //添加一个同步的动画效果，针对的是生成游戏物体的SpriteRenderer         0.5f 为动画时间
                    .Join(obj.GetComponent<SpriteRenderer>().DOFade(1,0.5f))
                    //动画完成之后添加的回调函数在里面做一些事
                    .OnComplete(() => {
                        //动画完成之后移除生成的Prafab
                        Destroy(obj);
                    });
                //在动画前添加随机延迟0.01-0.09s
                seq.PrependInterval(Random.Range(1, 10) * 0.01f);
            }
            //协成的暂停时间0.5f   也就是每0.5秒执行一次for循环生成二十个粉末下落
            yield return new WaitForSeconds(0.5f);
        }
    }
}
