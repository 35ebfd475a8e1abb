/*
 * Runs the decorating step. Choosing a type in one scroll view loads that type's items into a
 * second scroll view. Choosing a candy, sprinkle or fruit item enables placement by touch; any
 * other type only shows the reset button. While placement is enabled, each touch loads the
 * selected sprite. If the point hits the food shape's collider or any of its descendants, the
 * sprite is kept under m_decorations; otherwise it falls away and is destroyed. OnStart and OnEnd
 * add and remove the touch and UI handlers as a pair. Next captures the screen and advances after
 * 0.5 s, and Reset destroys every placed decoration.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;

namespace IcecreamPage
{
    public class DecorateLayer : BaseLayer
    {

        public GameObject m_typeScrollView;
        public GameObject m_decorateionScrollView;
        public GameObject m_banner;

        public GameObject m_food;
        public GameObject m_foodShapCol;
        public Transform m_decorations;
        public ScreenCaptureRect m_capture;

        public GameObject m_recipy;

        /// <summary>
        /// m_curUtil and m_curIndex are set when an item is clicked. An index of -1 means no item
        /// is selected, and a type click resets it to -1.
        /// </summary>
        DecorationUtil m_curUtil;
        int m_curIndex = -1;
        /// <summary>
        /// Gates OnFirtTouchBegin. It is true only while a placeable item is selected and the layer
        /// has not moved on.
        /// </summary>
        bool m_canTouchDec;
        /// <summary>
        /// Flags that make each type's touch guide show once. Candy, sprinkle and fruit use flags
        /// 0, 1 and 2, and Reset clears all of them.
        /// </summary>
        bool[] m_guidesShow = new bool[6];

        // Use this for initialization
        protected override void Start()
        {
            base.Start();
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_time_decorate, 1f);
            m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Next", true);
            m_typeScrollView.GetComponent<TypeScrollViewController>().allowScroll = false;
            m_typeScrollView.GetComponent<TypeScrollViewController>().onItemSelected = OnTypeButtonClick;
            m_decorateionScrollView.GetComponent<ScrollViewController>().onItemSelected = OnDecorationItemClick;
            // The polygon collider is added at runtime so ContainWorldPos raycasts can hit the
            // food's outline.
            m_foodShapCol.AddComponent<PolygonCollider2D>();
            // m_decorations takes the inverse of the food's x scale. A food scale of 0.5 gives
            // decorations a scale of 2.
            var scale = 1 / m_food.transform.localScale.x;
            m_decorations.transform.localScale = new Vector3(scale, scale, scale);

        }

        // Update is called once per frame
        protected void Update()
        {

        }




        protected override void OnStart()
        {
            m_gameUI.GetComponent<GameUIManager>().onClick += OnGameUIClick;
            m_typeScrollView.SetActive(true);
            m_banner.gameObject.SetActive(true);
            m_decorateionScrollView.gameObject.SetActive(true);
            m_food.SetActive(true);
            m_typeScrollView.GetComponent<UIEffect>().show();
            m_decorations.gameObject.SetActive(true);

            TouchManager.Instance.onFirstTouchBegan += OnFirtTouchBegin;
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_bar_in, 0.5f, 1);
            // If an item is still selected when the layer starts again, placement is re-enabled
            // without another click.
            if (m_curIndex >= 0)
                m_canTouchDec = true;
        }

        protected override void OnEnd()
        {
            // Removes exactly the handlers OnStart added, so touches and buttons stop reaching
            // this layer once it ends.
            TouchManager.Instance.onFirstTouchBegan -= OnFirtTouchBegin;
            m_gameUI.GetComponent<GameUIManager>().onClick -= OnGameUIClick;
            m_decorations.gameObject.SetActive(false);
            m_typeScrollView.SetActive(false);
            m_banner.gameObject.SetActive(false);
            m_decorateionScrollView.gameObject.SetActive(false);

        }

        void OnFirtTouchBegin(TouchEventArgs args)
        {

            Vector3 mousePos = args.touchedPos;

            if (!m_canTouchDec)
                return;
            // The sprite number is beginIndex plus the item index. With beginIndex 1 and index 3
            // the path ends in "/4.png".
            string path = "decoration/" + m_curUtil.typePath + "/" + (m_curUtil.beginIndex + m_curIndex) + ".png";
            Debug.Log("==========path===" + path);
            // The sprite is created before the hit test because it is used in both branches,
            // either kept or dropped.
            GameObject go = new GameObject();
            go.AddComponent<SpriteRenderer>();

            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, path, go));
            if (ContainWorldPos(mousePos))
            {
                GuideManager.Instance.RemoveAllGuides();

                go.transform.SetParent(m_decorations.transform, false);
                go.GetComponent<SpriteRenderer>().sortingOrder = 10;

                if (m_curUtil.typeName == "sprinkle")
                {
                    int count = 0;
                    // Sprinkle items 5 to 7, 9 and 10 scatter two extra pieces, files "_1" and
                    // "_2". Other sprinkles add none.
                    if ((m_curIndex >= 5 && m_curIndex <= 7) || m_curIndex == 9 || m_curIndex == 10)
                        count = 2;
                    for (int i = 0; i < count; i++)
                    {
                        string piecePath = "decoration/" + m_curUtil.typePath + "/" + (m_curUtil.beginIndex + m_curIndex) + "_" + (i + 1) + ".png";
                        GameObject piece = new GameObject();
                        piece.AddComponent<SpriteRenderer>();
                        piece.transform.SetParent (m_decorations.transform, false);
                        // Integer Random.Range(1, 10) yields 1 to 9. Piece 0's x offset therefore
                        // falls between -0.28 and -0.12, piece 1's between 0.22 and 0.38, and both
                        // y offsets between -0.25 and 0.15.
                        piece.transform.position = mousePos + new Vector3(i * 0.5f - 0.3f + UnityEngine.Random.Range(1, 10) * 0.02f, -0.3f + UnityEngine.Random.Range(1, 10) * 0.05f, 0);
                        piece.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -20 + UnityEngine.Random.Range(1, 20) * 2));

                        StartCoroutine(SpriteLoader.LoadTexture (SpriteLoader.ResourceType.StreamingAssets, piecePath, piece));
						// Pieces share order 10 with the base sprinkle. Other decoration types use
						// 12, so they draw above sprinkles.
						piece.GetComponent<SpriteRenderer>().sortingOrder = 10;
					}
                }
                else
                {
                    go.GetComponent<SpriteRenderer>().sortingOrder = 12;
				}

                m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Reset", true);
            }
            else
            {
                // A miss goes under the layer itself on the UI sorting layer and is tweened 15
                // units down over 2 s before being destroyed.
                go.transform.SetParent(transform, false);
                go.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
                Sequence seq = DOTween.Sequence();
                seq.Append(go.transform.DOLocalMove(mousePos + new Vector3(0, -15, 0), 2));
                seq.AppendCallback(delegate ()
                {
                    Destroy(go);
                });
            }
            go.transform.position = mousePos;
            // Position and tilt are applied after both branches. Range(1, 20) gives a rotation
            // between -18 and 18 degrees.
            go.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -20 + UnityEngine.Random.Range(1, 20) * 2));
        }




        void OnGameUIClick(GameObject go)
        {
            Debug.Log("=============" + go.name);
            // Next hides the pickers, swaps the buttons and turns off placement, then captures the
            // screen. OnNextStep runs after 0.5 s, and the recipe is updated for the current
            // package index.
            if (go.name == "Btn_Next")
            {
                GuideManager.Instance.RemoveAllGuides();
                m_decorateionScrollView.SetActive(false);
                m_typeScrollView.SetActive(false);
                m_banner.SetActive(false);
                m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Back", true);
                m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Reset", false);
                m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Next", false);
                m_canTouchDec = false;

                Sequence seq = DOTween.Sequence();
                seq.AppendInterval(0.5f);
                seq.AppendCallback(delegate ()
                {
                    OnNextStep();
                });

                m_capture.Capture(true);
                m_recipy.GetComponent<RecipeLayer>().UpdateRecipe(GameDatas.Instance.m_packageIndex);
            }
            else if (go.name == "Btn_Reset")
            {
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_reset);
                // A fresh array clears every guide flag, so each guide can show again after a
                // reset.
                m_guidesShow = new bool[6];
                foreach (Transform tr in m_decorations)
                {
                    // Destroys every child of m_decorations, including scattered sprinkle pieces.
                    UnityEngine.Object.DestroyObject(tr.gameObject);
                }
                GuideManager.Instance.RemoveAllGuides();
            }

        }






        void OnTypeButtonClick(int index, DecorationTypeUtil unit)
        {

            Debug.Log("==========OnTypeButtonClick===" + index);
            // Shows the item list for the chosen type and turns off placement until an item is
            // picked.
            m_decorateionScrollView.SetActive(true);
            m_banner.SetActive(true);
            m_banner.GetComponent<UIEffect>().show();
            m_decorateionScrollView.GetComponent<UIEffect>().show();


            ScrollViewController sv = m_decorateionScrollView.GetComponent<ScrollViewController>();
            sv.m_decType = unit.typeName;
            sv.LoadItem();

            m_canTouchDec = false;
            m_curIndex = -1;
        }

        void OnDecorationItemClick(int index, DecorationUtil util)
        {
           Debug.Log("==========OnDecorationItemClick===" + index);

            m_curUtil = util;
            m_curIndex = index;

            string typeName = util.typeName;

            AudioManager.Instance.PlaySoundEffect(SoundConifgs.GreateChoice());
            // Only these three types are placed by touch. Each shows its origin guide the first
            // time it is chosen.
            if (typeName == "candy" || typeName == "sprinkle" || typeName == "fruit")
            {
                m_canTouchDec = true;
                if (typeName == "candy")
                {
                    if (!m_guidesShow[0])
                    {
                        m_guidesShow[0] = true;
                        GuideManager.Instance.ShowGuideTouch(new Vector3(0, 0, 0), true, 0);
                    }
                }
                else if (typeName == "sprinkle")
                {
                    if (!m_guidesShow[1])
                    {
                        m_guidesShow[1] = true;
                        GuideManager.Instance.ShowGuideTouch(new Vector3(0, 0, 0), true, 0);
                    }
                }
                else if (typeName == "fruit")
                {
                    if (!m_guidesShow[2])
                    {
                        m_guidesShow[2] = true;
                        GuideManager.Instance.ShowGuideTouch(new Vector3(0, 0, 0), true, 0);
                    }
                }
            }
            else
            {
                // Any other type only reveals the reset button and leaves placement off.
                m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Reset", true);
                m_canTouchDec = false;
            }
        }

        /// <summary>
        /// A zero-length ray with mask -1 returns every collider on any layer under the point. The
        /// result is true as soon as one of them is m_foodShapCol or a descendant of it.
        /// </summary>
        public bool ContainWorldPos(Vector3 pos)
        {
            int mask = -1;
            RaycastHit2D[] hits = Physics2D.RaycastAll(pos, Vector2.zero, 0, mask);
            if (hits != null && hits.Length > 0)
            {
                foreach (var hit in hits)
                {
                    if (Contain(m_foodShapCol, hit.collider.gameObject))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Depth-first search of go and all its descendants for col.
        /// </summary>
        bool Contain(GameObject go, GameObject col)
        {
            if (go == col)
                return true;
            foreach (Transform tr in go.transform)
            {
                if (Contain(tr.gameObject, col))
                    return true;
            }
            return false;
        }

    }
}
