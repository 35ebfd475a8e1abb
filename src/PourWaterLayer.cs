/*
 * Lets the player drag a water tool onto a mold four times. Each drop sets that pour's target
 * offset, reuses or creates two particle objects and adds a numbered water sprite to the mold's
 * Container. After the fourth pour the tool disappears and the layer moves on; otherwise the tool
 * returns and can be dragged again. The mold sprite comes from the shape index in GameDatas.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PourWaterLayer : BaseLayer
{

    public GameObject m_model;
    public GameObject m_water;

    private int m_addCount = 0;
    private int m_modelIndex = 0;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        // The saved shape index selects "tool/module/modeN.png" and the matching water sprites.
        m_modelIndex = GameDatas.Instance.m_shapeIndex;
        m_addCount = 0;

        m_water.SetActive(true);
        m_model.SetActive(true);

        m_water.GetComponent<UIEffect>().Restart();
        m_water.GetComponent<UIEffect>().show();
        m_model.GetComponent<UIEffect>().show();

        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "tool/module/mode" + (m_modelIndex + 1) + ".png", m_model, null));

        m_model.GetComponent<Container>().m_pourAnimationType = Container.PourAnimationType.Fade;

        m_water.GetComponent<CollisionSpriteTool>().DragActionTriggerEvent = OnDragActionTriggle;

        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide, 0);
    }

    private void Update()
    {

    }

    private void OnDragActionTriggle(SpriteDrag go, CollisionSpriteTool tool)
    {
        var pour = m_water.GetComponent<PourIngredient>();

        // count % 2 picks the column and integer count / 2 picks the row, so pours 0 to 3 target
        // (0.8, 3.5), (2.37, 3.5), (0.8, 2.7) and (2.37, 2.7).
        pour.targetOffset = new Vector3(0.8f + m_addCount % 2 * 1.57f, 3.5f - m_addCount / 2 * 0.8f, 0f);

        GameObject particleWater;
        GameObject particleWaterDrop;

        // Particle objects are found by name, so later pours reuse the ones made on the first
        // pour.
        if (transform.Find("waterParticle"))
        {
            particleWater = transform.Find("waterParticle").gameObject;
        }
        else
        {
            particleWater = MonoBehaviour.Instantiate(Resources.Load("Prefab/Water") as GameObject);
            particleWater.name = "waterParticle";
            particleWater.transform.SetParent(transform, false);
        }

        particleWater.GetComponent<Particle2DSystem>().sortingLayerName = "UI";

        if (transform.Find("dropParticle"))
        {
            particleWaterDrop = transform.Find("dropParticle").gameObject;
        }
        else
        {
            particleWaterDrop = MonoBehaviour.Instantiate(Resources.Load("Prefab/WaterDrop") as GameObject);
            particleWaterDrop.name = "dropParticle";
            particleWaterDrop.transform.SetParent(transform, false);
        }

        particleWaterDrop.GetComponent<Particle2DSystem>().sortingLayerName = "UI";

        // These callbacks are replaced on each drop and read m_addCount when they run.
        pour.onPouring = () =>
        {
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_pouring_juice);

            // onPouring runs before the count is raised, so with shape index 0 the first pour adds
            // "tool/module/water1_1.png".
            m_model.GetComponent<Container>().AddFood("tool/module/water" + (m_modelIndex + 1) + "_" + (m_addCount + 1) + ".png", null, true, 2f, default(Vector2));

            particleWater.GetComponent<Particle2DSystem>().Play(); 
            particleWater.transform.position = pour.triggle.transform.position;

            particleWaterDrop.GetComponent<Particle2DSystem>().Play(); 
            particleWaterDrop.transform.position = pour.triggle.transform.position;

        };
        pour.onPourFinish = () =>
        {
            m_addCount++;
            Debug.Log("===========" + m_addCount);

            particleWater.GetComponent<Particle2DSystem>().Stop(false);
            particleWaterDrop.GetComponent<Particle2DSystem>().Stop(false);

            // The fourth finished pour ends this step.
            if (m_addCount >= 4)
            {
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_good_job);

                m_water.GetComponent<UIEffect>().disAppear(true);
                
                OnNextStep(1f);
            }
            else
            {
                go.GetComponent<SpriteDrag>().BackPosition();
                // Once the tool has tweened back, dragging is switched on again for the next pour.
                go.GetComponent<SpriteDrag>().OnTweenBackAction += (obj) =>
                {
                    go.GetComponent<SpriteDrag>().enabled = true;
                    go.GetComponent<SpriteDrag>().canDrag = true;
                };
            }
        };

        // Both callbacks are assigned before the pour starts.
        pour.DoPourIngredient();
    }
}
