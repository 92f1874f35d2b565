/*
 * Pre-match lobby panel, found lazily as a singleton, that moves between searching and matched
 * states. OnFoundOpponent shows the timer, item toggles, ready button and map choice and shifts
 * the reward box left. OnLostOpponent reverses that, stops the timer image's tweens and resets the
 * opponent slot to placeholders with the finding indicator showing. OnReady and SetChoiceMap then
 * move the matched state forward.
 */
using UnityEngine;
using System;

using UnityEngine.UI;

using DG.Tweening;

public class MultiStartPanel : MonoBehaviour {
	static MultiStartPanel _instance;

	public MultiPlayer m_mySide;
	public MultiPlayer m_opSide;

	public Image m_imageTimer;
	public Text m_textTimer;
	public Text m_textDescript;

	public GameObject m_timer;

	public GameObject m_items;
	public GameObject m_ready;

	public Transform m_reward;

	public GameObject m_choiceMap;
	public GameObject m_choicing;
	public GameObject m_choiced;

	public Image m_mapThumb;
	public Sprite[] m_mapThumbs;

	public Toggle m_item1;
	public Toggle m_item2;
	public Toggle m_item3;

	public static MultiStartPanel Instance {
		get {
			if(!_instance){
				_instance = FindObjectOfType(typeof(MultiStartPanel)) as MultiStartPanel;
			}
			return _instance;
		}
	}

	public void InitItems() {
		m_item1.isOn = false;
		m_item2.isOn = false;
		m_item3.isOn = false;
	}

	public void OnReady() {
		m_items.SetActive(false);
		m_ready.SetActive(false);
		m_textDescript.gameObject.SetActive(true);
		m_textDescript.text = "Waiting for opponent's response";
	}

	public void OnFoundOpponent() {
		m_timer.SetActive(true);
		m_items.SetActive(true);
		m_ready.SetActive(true);
		m_reward.GetComponent<RectTransform>().anchoredPosition = new Vector2 (-522.0f, -398.0f);
		m_choiceMap.SetActive(true);
		m_choicing.SetActive(true);
		m_choiced.SetActive(false);

		m_textDescript.gameObject.SetActive(false);
	}

	public void OnLostOpponent() {
		m_timer.SetActive(false);
		m_items.SetActive(false);
		m_ready.SetActive(false);
		m_reward.GetComponent<RectTransform>().anchoredPosition = new Vector2 (0.0f, -398.0f);
		m_choiceMap.SetActive(false);
		m_choicing.SetActive(false);
		m_choiced.SetActive(false);

		m_textDescript.gameObject.SetActive(true);
		// DOKill stops any DOTween tweens on the timer image, so a running timer tween does not go
		// on after the opponent is gone.
		m_imageTimer.DOKill();
		m_opSide.UnSetImageFlag ();
		m_opSide.UnSetImageGrade ();
		m_opSide.UnSetImageHead ();
		m_opSide.UnSetTextId ();
		m_opSide.UnSetTextLose ();
		m_opSide.UnSetTextWin ();
		m_opSide.ShowImageFinding (true);
		m_mySide.ShowImageReady (false);
		m_opSide.ShowImageReady (false);

	}

	public void SetChoiceMap(int index, Action callback) {
		m_choicing.SetActive(false);
		m_choiced.SetActive(true);
		// An index past the end of the thumbnail array keeps the previous thumbnail but still
		// plays the choice animation.
		if(m_mapThumbs.Length > index){
			m_mapThumb.sprite = m_mapThumbs[index];
		}
		// The caller's next step is handed to AnimatorCallback together with the "Map Choiced"
		// name rather than run here.
		m_choiced.GetComponent<AnimatorCallback>().Play("Map Choiced", callback);
	}
}
