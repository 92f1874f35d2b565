/*
 * Runs a rewarded-video prize wheel: the configured ball, gold and cube amounts are shuffled into
 * one list and built as UI items under m_listParent, and the spin animation plays once the
 * backdrop has faded out. The entry four from the end of that list is treated as the prize.
 * OnShowAdsForGift starts the spin after an ad reward and, eight seconds later, copies that entry
 * into the result popup; OnGetGift then adds it to the shared Static counters and saves. Each
 * OnInit reshuffles, so the prize is whatever the latest OnInit produced.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// One wheel slot: which currency it pays and how much.
/// </summary>
public class SpinList
{
	public ListType type;
	public int value;

	public SpinList(ListType type, int value)
	{
		this.type = type;
		this.value = value;
	}
}

public class GiftSpin : MonoBehaviour {

	public Animation m_spinAnimation;
	public CanvasGroup m_blackBg;
	public Transform m_listParent;
	public GameObject m_popupResult;
	public Transform m_popupResultItemParent;
	public GameObject[] m_itemObject;
	public int[] m_giftBall;
	public int[] m_giftGold;
	public int[] m_giftCube;

	/// <summary>
	/// List position taken in Start and restored by OnInit, so each spin starts from the same
	/// place.
	/// </summary>
	private Vector2 m_originGridPos;
	private List<SpinList> m_spinList = new List<SpinList>();

	void Start()
	{
		m_originGridPos = m_listParent.rectTransform ().anchoredPosition;
	}

	public void OnShowPopup()
	{
		m_spinAnimation.Stop ();
		OnInit ();
		gameObject.SetActive (true);
	}

	public void OnInit()
	{
		m_listParent.rectTransform ().anchoredPosition = m_originGridPos;

		// Children are destroyed from the last index down because DestroyImmediate removes each at
		// once, which would shift later indexes in a forward loop.
		for (int i = m_listParent.childCount - 1; i >= 0; i--) {
			GameObject.DestroyImmediate (m_listParent.GetChild (i).gameObject);
		}

		m_spinList.Clear ();

		for (int i = 0; i < m_giftBall.Length; i++) {
			m_spinList.Add (new SpinList(ListType.Ball, m_giftBall[i]));
		}
		for (int i = 0; i < m_giftGold.Length; i++) {
			m_spinList.Add (new SpinList(ListType.Gold, m_giftGold[i]));
		}
		for (int i = 0; i < m_giftCube.Length; i++) {
			m_spinList.Add (new SpinList(ListType.Cube, m_giftCube[i]));
		}

		// The arrays must hold at least four amounts together, since the prize is read four from
		// the end.
		m_spinList = Static.ShuffleList<SpinList> (m_spinList);

		// Prefabs are indexed 0 ball, 1 gold, 2 cube, and child 1 of each holds the amount text;
		// N0 adds group separators, so 1500 shows as +1,500 in English cultures.
		for (int i = 0; i < m_spinList.Count; i++) {
			GameObject item = null;
			if (m_spinList [i].type == ListType.Ball) {
				GameObject itemBall = GameObject.Instantiate (m_itemObject [0]);
				itemBall.transform.GetChild (1).GetComponent<Text> ().text = "+" + m_spinList [i].value.ToString ("N0");
				item = itemBall;
			}
			if (m_spinList [i].type == ListType.Gold) {
				GameObject itemGold = GameObject.Instantiate (m_itemObject [1]);
				itemGold.transform.GetChild (1).GetComponent<Text> ().text = "+" + m_spinList [i].value.ToString ("N0");
				item = itemGold;
			}
			if (m_spinList [i].type == ListType.Cube) {
				GameObject itemDia = GameObject.Instantiate (m_itemObject [2]);
				itemDia.transform.GetChild (1).GetComponent<Text> ().text = "+" + m_spinList [i].value.ToString ("N0");
				item = itemDia;
			}

			item.transform.SetParent (m_listParent);
			item.transform.localPosition = Vector3.zero;
			item.transform.localScale = Vector3.one;
		}
	}

	public void OnStartSpin()
	{
		OnInit ();
		m_blackBg.DOFade (0f, 0.5f).OnComplete (
			() =>
			{
				m_blackBg.gameObject.SetActive(false);
				m_spinAnimation.Play ();
			}
		);
	}

	public void OnShowAdsForGift()
	{

		DGSingleton<AdMobScript>.Instance.ShowRewardVideo (
			() =>
			{
				// Restarts the gift countdown at m_fillTime minutes from now; the default 120
				// gives 7200 seconds.
				Static.s_giftTime = (int)((GiftTimer.Instance.m_fillTime * 60) + (Static.NowTime()));
				OnStartSpin();
				Sequence mySequence = DOTween.Sequence();
				mySequence.AppendInterval(8f);
				mySequence.AppendCallback(
					() =>
					{
						if(m_popupResult)
						{
							// Any earlier result item is removed, and the new one is made first
							// sibling so GetChild(0) finds it on the next spin.
							if (m_popupResultItemParent.childCount > 0) {
								GameObject.DestroyImmediate (m_popupResultItemParent.GetChild (0).gameObject);
							}

							GameObject item = null;
							if (m_spinList [m_spinList.Count - 4].type == ListType.Ball) {
								GameObject itemBall = GameObject.Instantiate (m_itemObject [0]);
								itemBall.transform.GetChild (1).GetComponent<Text> ().text = "+" + m_spinList [m_spinList.Count - 4].value.ToString ("N0");
								item = itemBall;
							}
							if (m_spinList [m_spinList.Count - 4].type == ListType.Gold) {
								GameObject itemGold = GameObject.Instantiate (m_itemObject [1]);
								itemGold.transform.GetChild (1).GetComponent<Text> ().text = "+" + m_spinList [m_spinList.Count - 4].value.ToString ("N0");
								item = itemGold;
							}
							if (m_spinList [m_spinList.Count - 4].type == ListType.Cube) {
								GameObject itemDia = GameObject.Instantiate (m_itemObject [2]);
								itemDia.transform.GetChild (1).GetComponent<Text> ().text = "+" + m_spinList [m_spinList.Count - 4].value.ToString ("N0");
								item = itemDia;
							}


							item.name = "Item";
							item.transform.SetParent (m_popupResultItemParent);
							item.transform.SetAsFirstSibling ();
							// The item is centered, sized 286 by 80 and doubled in scale to fit
							// the popup rather than the list layout.
							item.transform.rectTransform ().sizeDelta = new Vector2 (286, 80);
							item.transform.rectTransform ().anchorMax = new Vector2 (0.5f, 0.5f);
							item.transform.rectTransform ().anchorMin = new Vector2 (0.5f, 0.5f);
							item.transform.rectTransform ().pivot = new Vector2 (0.5f, 0.5f);
							item.transform.rectTransform ().anchoredPosition3D = new Vector3 (0, 40f, 0);
							item.transform.localScale = new Vector3 (2f, 2f, 1f);
							m_popupResult.SetActive(true);
						}
					}
				);
			}
			, 
			() => {

			}
			);
	}

	public void OnGetGift()
	{
		m_popupResult.SetActive (false);
		// The backdrop was deactivated when the spin started, so it is reactivated before fading
		// back in.
		m_blackBg.gameObject.SetActive (true);
		m_blackBg.DOFade (1, 0.5f);
		// The prize shown is granted and saved: gold, balls (lives, as on the daily wheel) or cubes.
		if (m_spinList [m_spinList.Count - 4].type == ListType.Gold) {
			// The old total is kept so the gold text can count up from it over one second.
			int originGold = Static.s_goldCount;
			Static.s_goldCount += m_spinList [m_spinList.Count - 4].value;
			DGSingleton<DGAnimation>.Instance.AnimateNumberUGUI (TitleUI.Instance.m_textGold, originGold, Static.s_goldCount, 1f, "N0");
			Static.SaveUserData ();
		} else if (m_spinList [m_spinList.Count - 4].type == ListType.Ball) {
			Static.s_lifeCount += m_spinList [m_spinList.Count - 4].value;
			Static.SaveUserData ();
		} else if (m_spinList [m_spinList.Count - 4].type == ListType.Cube) {
			Static.s_cubeCount += m_spinList [m_spinList.Count - 4].value;
			TitleUI.Instance.SetGotchaBtn ();
			Static.SaveUserData ();
		}
	}

}
