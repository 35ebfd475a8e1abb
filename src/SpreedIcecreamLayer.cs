/*
 * Drives an ice-cream step in which the player scoops cream from a row of bowls onto a tray six
 * times, then stirs it with a stick. The spoon's BaseObject.flag tracks the scoop cycle: 0 means
 * empty and heading for a bowl, 1 means loaded and heading for the tray, and -1 means busy while a
 * tween sequence runs. After each drop, the bowl row slides left so the next bowl takes the first
 * bowl's place, and the spoon's collision container is switched between the current bowl and the
 * tray. Once six scoops are done, hovering the stick over the target fades the separate scoops
 * into the single m_cream sprite and moves to the next step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class SpreedIcecreamLayer : BaseLayer
{
	public GameObject       m_bowls;
	public GameObject       m_tray;
	public GameObject       m_spoon;
	public GameObject       m_stick;
	
	public GameObject       m_cream;

	/// <summary>
	/// The bowl the spoon currently scoops from. It starts as m_bowlList[0] and advances to
	/// m_bowlList[m_addCount] after each drop, so at least six bowls are needed under m_bowls.
	/// </summary>
	GameObject              m_curBowl;
	List<GameObject>        m_bowlList = new List<GameObject>();
	/// <summary>
	/// Number of scoops placed on the tray so far, from 0 to 6. It sets each scoop's offset and
	/// sorting order, and the shift of the bowl row.
	/// </summary>
	int                     m_addCount;

	/// <summary>
	/// Counts stick hover callbacks. The stir finishes at 900.
	/// </summary>
	int                     m_alpha;
	protected override void Start()
	{
		base.Start();
		int flavorIndex = GameDatas.Instance.m_flavorIndex;
		int bowlIndex = 0;
		foreach (Transform child in m_bowls.transform) {
			GameObject bowl = child.gameObject;
			bowl.GetComponent<BaseObject>().tag = bowlIndex;
			// Bowls sit 1.8 apart starting at -1.8, so bowls 0, 1 and 2 are at -1.8, 0 and 1.8.
			bowl.transform.localPosition = new Vector3(-1.8f + 1.8f * bowlIndex, 0, 0);
			Container container = bowl.GetComponent<Container>();
			container.AddFood ("cupcake/icecream/cream" + (bowlIndex + 1) + ".png", null, false, 0, new Vector3(0, 0.13f, 0));

			m_bowlList.Add(bowl);
			bowlIndex++;
		}
	
		
		m_tray.GetComponent<Tray>().UpdateFlavor (flavorIndex, true);
		m_spoon.GetComponent<UIEffect> ().OnShowEnd += () => {
			GuideManager.Instance.ShowGuideMove(m_spoon.transform.position, m_curBowl.transform.position, true, 0);
		};
		CollisionSpriteTool tool = m_spoon.GetComponent<CollisionSpriteTool> ();
		tool.m_onHoverCollisions += OnToolHoverCollision;
		tool.m_onHoverOutCollisions += OnToolHoverOutCollision;
		m_spoon.GetComponent<SpriteDrag> ().OnBeginDragAction += OnDragBegin;
		m_spoon.GetComponent<SpriteDrag> ().OnEndDragAction += OnDragEnd;


		m_stick.GetComponent<CollisionSpriteTool> ().m_onHoverCollisions += OnStickHoverCollision;
		m_stick.GetComponent<SpriteDrag> ().OnEndDragAction += OnDragEnd;

		// Must come after the loop has filled m_bowlList. The spoon's show-end guide above also
		// reads m_curBowl.
		m_curBowl = m_bowlList [0];
		m_spoon.GetComponent<CollisionSpriteTool>().collidersContainer = m_curBowl.transform;
		m_spoon.GetComponent<CollisionSpriteTool>().updateContainer();

	}
	// Update is called once per frame
	void Update()
	{
	
	}


	public void OnDragBegin(SpriteDrag go){
	
	}

	public void OnDragEnd(SpriteDrag go){
		AudioManager.Instance.StopMusicByPath (SoundConifgs.Sound_liquid_mix);
	}

	public void OnStickHoverCollision(Collider2D col)
	{

		AudioManager.Instance.PlayMusic (SoundConifgs.Sound_liquid_mix);
		GuideManager.Instance.RemoveAllGuides ();
		m_alpha++;
		int callsPerStep = 5;
		// Five callbacks make one alpha unit out of 255, so 180 units take 900 callbacks.
		if (m_alpha >= 180 * callsPerStep) {
			// Unsubscribing here keeps the completion code from running again on later hovers.
			m_stick.GetComponent<CollisionSpriteTool> ().m_onHoverCollisions -= OnStickHoverCollision;
			m_cream.GetComponent<SpriteRenderer>().DOFade(1,0.5f).OnComplete(()=>{
				m_stick.GetComponent<SpriteDrag>().enabled = false;
				m_stick.GetComponent<UIEffect>().disAppear(true);
				AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_liquid_mix);
				AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_magic_effect);
				OnNextStep(1,-1);
			});
			foreach (Transform cream in m_cream.transform) {
				cream.GetComponent<SpriteRenderer> ().DOFade(0, 0.3f);
			}

		} else {
			Color layerColor = m_cream.GetComponent<SpriteRenderer> ().color;
			// For example, with m_alpha at 450 the cream layer's alpha is (450 / 5) / 255, about
			// 0.35.
			layerColor.a = (1f * m_alpha / callsPerStep) / 255f;
			m_cream.GetComponent<SpriteRenderer> ().color = layerColor;


					foreach (Transform cream in m_cream.transform) {
						Debug.Log ("=++++++++++++++++++++++++++++++" + (m_alpha / callsPerStep));
						Color color = cream.GetComponent<SpriteRenderer> ().color;
						Debug.Log ("=++++======================" + color.a);
						// Integer division steps this once every five calls. At m_alpha 450 each
						// scoop's alpha is (255 - 90) / 255, about 0.65, so the scoops fade out as
						// the layer fades in.
						color.a = (1f * (255 - (m_alpha / callsPerStep))) / 255f;
						cream.GetComponent<SpriteRenderer> ().color = color;

					}
		}
	}

	public void OnStickHoverOutCollision(Collider2D col)
	{
		AudioManager.Instance.StopMusicByPath (SoundConifgs.Sound_liquid_mix);
	}

	public void OnToolHoverCollision(Collider2D col)
	{

		// Dragging is turned off on every hover. The branches below turn it back on when their
		// sequence ends.
		m_spoon.GetComponent<SpriteDrag>().enabled = false;
		BaseObject baseObj = m_spoon.GetComponent<BaseObject>();
		Debug.LogWarning ("==============" + baseObj.flag);
		if (baseObj.flag == 0) {
			// Setting -1 at once makes further hovers fall through both branches while the
			// sequence plays.
			baseObj.flag = -1;
			m_spoon.GetComponent<SpriteDrag>().enabled = false;
			AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_pour_cereal);
			Sequence seq = DOTween.Sequence ();
			seq.Append (m_spoon.transform.DOMove (m_curBowl.transform.position + new Vector3(0.3f,1.2f), 0.5f));
            seq.Append(m_spoon.transform.DORotate(new Vector3(0, 0, 10), 0.5f));
            seq.Append(m_spoon.transform.DORotate(new Vector3(0, 0, -5), 0.5f));
			seq.AppendCallback (delegate {
				GameObject spoonScoop;
				// The "spoonin" child is created on the first scoop and reused on later ones. Its
				// position copies the spoon's "Triggle" child.
				if(m_spoon.transform.Find("spoonin") == null){
					 spoonScoop = new GameObject("spoonin");
					spoonScoop.AddComponent<SpriteRenderer>();
					spoonScoop.transform.SetParent(m_spoon.transform,false);
				}else{
					spoonScoop = m_spoon.transform.Find("spoonin").gameObject;
				}
				StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "cupcake/icecream/small/cream"+(m_curBowl.GetComponent<BaseObject>().tag+1)+".png", spoonScoop));
				spoonScoop.transform.localScale = new Vector3(1,1,1);
				spoonScoop.transform.localPosition = m_spoon.transform.Find("Triggle").localPosition;
				spoonScoop.GetComponent<SpriteRenderer>().sortingLayerName = m_spoon.GetComponent<SpriteRenderer>().sortingLayerName;
				spoonScoop.GetComponent<SpriteRenderer>().sortingOrder = 20;
				Color scoopColor = spoonScoop.GetComponent<SpriteRenderer>().color;
				scoopColor.a = 0;
				spoonScoop.GetComponent<SpriteRenderer>().color = scoopColor;
				spoonScoop.GetComponent<SpriteRenderer>().DOFade(1,0.5f);

			});
			seq.Append (m_spoon.transform.DORotate (new Vector3 (0, 0, 0), 0.2f));
		
			seq.AppendCallback (delegate {
				// With flag 1 and the collision container now set to the tray, the next hover
				// takes the drop branch.
				baseObj.flag = 1;

				m_spoon.GetComponent<CollisionSpriteTool> ().colliders = null;
				m_spoon.GetComponent<CollisionSpriteTool> ().collidersContainer = m_tray.transform;
				m_spoon.GetComponent<CollisionSpriteTool>().updateContainer();
				m_spoon.GetComponent<SpriteDrag>().enabled = true;
				if(m_addCount == 0){
					GuideManager.Instance.ShowGuideMove(m_spoon.transform.position, m_tray.transform.position);
				}
			});
		} else if (baseObj.flag == 1) {
			baseObj.flag = -1;
			m_spoon.GetComponent<SpriteDrag>().enabled = false;
			if(m_addCount == 0){
				GuideManager.Instance.RemoveAllGuides();
			}
			// x moves right 0.2 per scoop, starting at -0.5. Random.Range(1,5) on ints gives 1 to
			// 4, so y is one of -0.12, -0.04, 0.04 or 0.12.
			Vector3 offset = new Vector3(-0.5f+m_addCount*0.2f,-0.2f+UnityEngine.Random.Range(1,5)*0.08f,0);

			Sequence seq = DOTween.Sequence ();
			seq.Append (m_spoon.transform.DOMove (m_tray.transform.position + new Vector3(0.5f,1.4f) + offset*1.5f, 0.5f));
			seq.Append (m_spoon.transform.DORotate (new Vector3 (0, 0, 10), 0.5f));
			seq.AppendCallback (delegate {
			GameObject spoonScoop = m_spoon.transform.Find("spoonin").gameObject;
			spoonScoop.GetComponent<SpriteRenderer>().DOFade(0,3);
			});

			seq.AppendInterval(2f);
			seq.AppendCallback (delegate {
				GameObject cream = new GameObject("cream"+m_addCount);
				cream.AddComponent<SpriteRenderer>();
				// Each later scoop gets a higher sorting order, so it draws over the earlier ones.
				cream.GetComponent<SpriteRenderer>().sortingOrder = 6 + m_addCount;
				StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "cupcake/icecream/small/cream"+(m_curBowl.GetComponent<BaseObject>().tag+1)+".png", cream));
				cream.transform.SetParent(m_cream.transform, false);
				cream.transform.localPosition = offset;
				cream.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -3));
				Color color = cream.GetComponent<SpriteRenderer>().color;
				color.a = 0;
				cream.GetComponent<SpriteRenderer>().color = color;
				cream.GetComponent<SpriteRenderer>().DOFade(1,0.5f);

			});
			seq.AppendInterval(1f);
			seq.Append (m_spoon.transform.DORotate (new Vector3 (0, 0, 0), 0.5f));
		
			seq.AppendCallback (delegate {
				m_addCount++;
				AudioManager.Instance.PlaySoundEffect (SoundConifgs.GoodJob());
				// The sixth scoop ends the scooping. The spoon and bowls hide, and the stick
				// appears with dragging enabled only after its show effect ends.
				if(m_addCount >= 6){
					m_spoon.GetComponent<UIEffect>().disAppear(true);
					m_bowls.GetComponent<UIEffect>().disAppear(true);
					m_stick.SetActive(true);
					m_stick.GetComponent<SpriteDrag>().enabled = false;
					m_stick.GetComponent<UIEffect>().OnShowEnd += () => {
						GuideManager.Instance.ShowGuideMove(m_stick.transform.position, m_tray.transform.position, true, 0);
						m_stick.GetComponent<SpriteDrag>().enabled = true;
					};
					AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide);
				}else{
					baseObj.flag = 0;

					m_spoon.transform.DOMove (m_curBowl.transform.position + new Vector3(0.5f,1.5f), 1).SetDelay(0.5f);

					m_curBowl.transform.DOLocalMoveY (1.5f, 0.1f);
					m_curBowl.transform.DOLocalMoveX(m_curBowl.transform.localPosition.x-6,0.5f);
					// Bowl k sits at -1.8 + 1.8k inside the row, so moving the row to -1.8 ×
					// m_addCount puts the new current bowl at -1.8. For example, bowl 1 at 0 plus
					// a row offset of -1.8 gives -1.8.
					m_bowls.transform.DOLocalMoveX(-1.8f * m_addCount,0.5f).SetDelay(0.5f).OnComplete(()=>{
						UnityEngine.Object.DestroyObject(m_curBowl);
						// m_addCount has already been incremented, so this picks the next unused
						// bowl.
						m_curBowl = m_bowlList[m_addCount];
						m_spoon.GetComponent<CollisionSpriteTool>().collidersContainer = m_curBowl.transform;
						m_spoon.GetComponent<CollisionSpriteTool>().updateContainer();
						m_spoon.GetComponent<SpriteDrag>().enabled = true;
					});
				}
			});
		}
	}


	public void OnToolHoverOutCollision(Collider2D col)
	{
        AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_liquid_mix);
	}
}
