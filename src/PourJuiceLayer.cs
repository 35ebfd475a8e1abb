/*
 * Builds one juice machine per page of a page view, 12 pages for group 0 and 3 for group 1. Each
 * machine gets its flavor, its mask material and a lock state taken from the unlock list, and a
 * blender cup is made whose collision target is the selected flavor's machine. Delayed sequences
 * scroll to the selected page and open its machine. Dropping the cup runs a timed pour with
 * particles and sound, then records the flavor as unlocked, reactivates the previous scene object
 * and unloads MakeJuiceScene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class PourJuiceLayer : BaseLayer
{

    public GameObject m_scrollView;
    public GameObject m_cup;

    /// <summary>
    /// Picks the BlenderCup prefab variant, such as "Prefab/BlenderCup0" for 0.
    /// </summary>
    private int m_blenderTag = 0;
    /// <summary>
    /// The selected flavor, used both as a page index and as an index into m_machines.
    /// </summary>
    private int m_flavorIndex = 0;

    private List<GameObject> m_machines;

    /// <summary>
    /// Group 0 or 1 chooses page counts, lock limits and asset paths; OnStart sets it from
    /// GameDatas.
    /// </summary>
    private int m_group = 0;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        m_machines = new List<GameObject>();
        GameObject views = m_scrollView.GetComponent<PageView>().content.gameObject;

        m_flavorIndex = GameDatas.Instance.m_flavorIndex;
        m_blenderTag = GameDatas.Instance.m_blenderIndex;

        // Pages must be named Page1 to PageN under the view's content.
        int pageCount = 12;
        if (m_group == 1)
        {
            pageCount = 3;
        }

        int unlockCount = GameDatas.Instance.m_juiceUnlock.Count;

        
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide, 0);

        for (int i = 0; i < pageCount; i++)
        {
            Transform page = views.transform.Find("Page" + (i + 1));

            GameObject machine = MonoBehaviour.Instantiate(Resources.Load("Prefab/JuiceMachine") as GameObject);
            machine.transform.SetParent(page, false);
            machine.name = "Machine";
            machine.transform.localPosition = new Vector3(0, 0, 0);
            machine.transform.localScale = new Vector3(100, 100, 100);

            JuiceMachine machineScript = machine.GetComponent<JuiceMachine>();
            if (m_group == 0)
            {
                machineScript.m_pathPre = "juice_machine/1/";
            }
            else if (m_group == 1)
            {
                machineScript.m_pathPre = "juice_machine/2/";
            }

            // The mask and the juice renderer load the same per-index material, for example
            // "Material/JuiceMachineMask0" for i = 0.
            machineScript.GetComponent<SpriteMask>().maskMaterials = new Material[1] { 
                Resources.Load("Material/JuiceMachineMask" + i) as Material
            };

            machineScript.m_juice.GetComponent<SpriteRenderer>().material = Resources.Load("Material/JuiceMachineMask" + i) as Material;

            machineScript.UpdateFlavor(i);

            // Machines below this limit are always enabled. Higher ones are enabled only when
            // their index is in m_juiceUnlock: in group 0, i = 5 with the list [5] is enabled and
            // filled, and with an empty list it is empty and disabled.
            int locked2 = 4;
            if (m_group == 1)
            {
                locked2 = 1;
            }

            if (i >= locked2)
            {
                bool isunlock = false;
                // The scan stops at the first match, so duplicate entries do not matter.
                for (int j = unlockCount - 1; j >= 0; j--)
                {
                    if (GameDatas.Instance.m_juiceUnlock[j] == i)
                    {
                        isunlock = true;
                        break;
                    }
                }
                machineScript.setJuiceEmpty(!isunlock);
                machineScript.SetMachineEnable(isunlock);
            }
            else
            {
                machineScript.SetMachineEnable(true);
            }

            // The selected machine always starts empty, even when it is unlocked.
            if (m_flavorIndex == i)
            {
                machineScript.setJuiceEmpty(true);

                // After 1.5 s, added by the prepended interval, it opens and horizontal paging is
                // turned off so the view stays on this page.
                Sequence sequence = DOTween.Sequence();
                sequence.AppendCallback(() =>
                {
                    machineScript.SetMachineEnable(true);
                    machineScript.OpenMachine(true, true);
                    m_scrollView.GetComponent<PageView>().horizontal = false;
                    AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_open_lid);
                    AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_pour_slushy_machine, 0.3f);
                });
                sequence.PrependInterval(1.5f);
            }
            m_machines.Add(machine);
        }

        GameObject cup = MonoBehaviour.Instantiate(Resources.Load("Prefab/BlenderCup" + m_blenderTag) as GameObject);
        cup.name = "Cup";
        cup.transform.SetParent(m_cup.transform, false);
        cup.transform.localPosition = new Vector3(0, 0, 0);

        cup.GetComponent<CollisionSpriteTool>().DragActionTriggerEvent = OnDragActionTriggerEvent;
        // Only the selected flavor's machine is given to the cup as its collision target.
        cup.GetComponent<CollisionSpriteTool>().collidersContainer = m_machines[m_flavorIndex].transform;

        if (m_group == 0)
        {
            cup.GetComponent<BlenderCup>().m_pathPre = "juice_machine/blender/blender_slushy";
        }
        else if (m_group == 1)
        {
            cup.GetComponent<BlenderCup>().m_pathPre = "juice_machine/blender2/blender_slushy";
            cup.GetComponent<BlenderCup>().m_juice.transform.localPosition = new Vector3(-0.46f, 0, 0);
        }

        cup.GetComponent<BlenderCup>().UpdateFlavor(m_flavorIndex);
        cup.GetComponent<BlenderCup>().OpenLid(true, true);
        cup.GetComponent<SpriteDrag>().triggerType = SpriteDrag.TriggerType.Range;

        // After 1 s the view scrolls to the selected page, and a tag-0 cup opens its lid again.
        Sequence seq = DOTween.Sequence();
        seq.AppendCallback(() =>
        {
            m_scrollView.GetComponent<PageView>().GotoPage(m_flavorIndex, true);

            if (m_blenderTag == 0)
            {
                cup.GetComponent<BlenderCup>().OpenLid(true, true);
            }
        });

        seq.PrependInterval(1);
    }

    // Update is called once per frame
    protected void Update()
    {
    }

    protected override void OnStart()
    {
        m_group = GameDatas.Instance.m_juiceMachineGroup;
        m_scrollView.gameObject.SetActive(true);
    }

    protected override void OnEnd()
    {
    }

    private void OnDragActionTriggerEvent(SpriteDrag drag, CollisionSpriteTool tool)
    {
        var obj = MonoBehaviour.Instantiate(Resources.Load("Prefab/PourJuice") as GameObject);
        if (m_group == 0)
        {
            // Flavor 0 in group 0 gives "Texture/milkshake1"; group 1 uses the slushy textures.
            obj.GetComponent<Particle2DSystem>().configValues.texture = Resources.Load("Texture/milkshake" + (m_flavorIndex + 1)) as Texture;
        }
        else if (m_group == 1)
        {
            obj.GetComponent<Particle2DSystem>().configValues.texture = Resources.Load("Texture/slushy" + (m_flavorIndex + 1)) as Texture;
        }

        obj.transform.SetParent(gameObject.transform, false);
        obj.GetComponent<Particle2DSystem>().configValues.speed = 800;
        obj.GetComponent<Particle2DSystem>().sortingOrder = 2;

        drag.gameObject.GetComponent<BlenderCup>().PourJuice(4f, 1f);


        // Moves the cup for 0.5 s, waits 0.3 s, starts the looping pour sound, waits 0.3 s, adds
        // juice and starts the particles, then stops after 3.5 s: 4.6 s in all.
        Sequence seq = DOTween.Sequence();
        seq.Append(drag.transform.DOMove(m_machines[m_flavorIndex].transform.position + new Vector3(1.2f, 1.8f, 0), 0.5f, false));
        seq.AppendInterval(0.3f);
        seq.AppendCallback(() =>
        {
            AudioManager.Instance.PlayMusic(SoundConifgs.Sound_pouring_juice, 1.0f, true, false);
        });

        seq.AppendInterval(0.3f);
        seq.AppendCallback(() =>
        {
            m_machines[m_flavorIndex].GetComponent<JuiceMachine>().AddJuice(3.0f);
            // The cup position is read in the callback, after the move tween has ended.
            obj.transform.position = new Vector3(drag.GetComponent<BlenderCup>().m_triggle.transform.position.x,
                drag.GetComponent<BlenderCup>().m_triggle.transform.position.y,
                drag.GetComponent<BlenderCup>().m_triggle.transform.position.z);
            obj.GetComponent<Particle2DSystem>().Play();
        });


        seq.AppendInterval(3.5f);
        seq.AppendCallback(() =>
        {
            AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_pouring_juice);
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_sweet);

            obj.GetComponent<Particle2DSystem>().Stop(false);
		    m_machines[m_flavorIndex].GetComponent<JuiceMachine>().OpenMachine(false,true);
            m_cup.GetComponent<UIEffect>().disAppear(true);

            // Logs the unlock count from before this flavor is added.
            int time = GameDatas.Instance.m_juiceUnlock.Count;
            Debug.Log("========" + time);

            // Adding the index unlocks it, so the next build enables this machine even when its
            // index is at or above the lock limit.
            GameDatas.Instance.m_juiceUnlock.Add(m_flavorIndex);
            // The earlier scene object is shown again before this scene unloads.
            GameDatas.Instance.m_preSceneObj.SetActive(true);
            MySceneManager.Instance.UnloadScene("MakeJuiceScene");
        });

    }
}
