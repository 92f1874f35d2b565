/*
 * Drives one player's slot on a match panel. The Set methods fill the name, gold, win and loss
 * texts, head, grade and flag from given values. The matching UnSet methods put back a "-"
 * placeholder or hide the image. It is a serializable plain class, so each panel holds one
 * instance per side with its UI references assigned in the inspector and calls these methods
 * directly.
 */
using UnityEngine;
using System;

using UnityEngine.UI;

[System.Serializable]
public class MultiPlayer {
	public Text m_textId;
	public Text m_textGold;
	public Text m_textWin;
	public Text m_textLose;
	public Image m_imageHead;
	public Image m_imageFlag;
	public GameObject m_gradePivot;
	public Image m_back;
	public GameObject m_imageReady;
	public GameObject m_finding;
	public GameObject m_tear;
	public GameObject m_parWin;
	public GameObject m_parTwinkle;

	public void SetTextId(string id) {
		m_textId.text = string.Format("{0}", id);
	}

	public void UnSetTextId() {
		m_textId.text = "-";
	}

	public void SetTextGold(int gold) {
		// "N0" gives group separators and no decimals, so 1234567 becomes "1,234,567" under an
		// en-US culture.
		m_textGold.text = gold.ToString("N0");
	}

	public void SetTextWin(int win) {
		m_textWin.text = string.Format("{0}", win);
	}

	public void UnSetTextWin() {
		m_textWin.text = "-";
	}

	public void SetTextLose(int lose) {
		m_textLose.text = string.Format("{0}", lose);
	}

	public void UnSetTextLose() {
		m_textLose.text = "-";
	}

	/// <summary>
	/// Nothing happens when no CharacterManager exists, so the head keeps its earlier sprite and
	/// visibility.
	/// </summary>
	public void SetImageHead(int index) {
		if(CharacterManager.Instance != null){
			m_imageHead.gameObject.SetActive(true);
			m_imageHead.sprite = CharacterManager.Instance.m_headImages[index];
		}
	}

	public void UnSetImageHead() {
		m_imageHead.gameObject.SetActive(false);
	}

	public void SetImageGrade(int rank, int percent) {
		if(DGSingleton<GradeImages>.Instance != null){
			m_gradePivot.SetActive(true);
			DGSingleton<GradeImages>.Instance.SetPrefab(m_gradePivot.transform, rank, percent, 1.7f);
		}
	}

	public void UnSetImageGrade() {
		m_gradePivot.SetActive(false);
	}

	public void SetImageFlag(string countryCode) {
		// An empty code leaves the previous flag sprite in place instead of loading a path that
		// ends in a slash.
		if(countryCode.CompareTo(string.Empty) != 0){
			m_imageFlag.sprite = Resources.Load<Sprite>(string.Format("Flags/{0}", countryCode));
		}
	}

	public void UnSetImageFlag() {
		m_imageFlag.sprite = Resources.Load<Sprite>("Flags/zzzzz");
	}

	public void ShowImageReady(bool isShow) {
		m_imageReady.SetActive(isShow);
	}

	public void ShowImageFinding(bool isShow) {
		m_finding.SetActive(isShow);
	}

	/// <summary>
	/// The tear and the win effects are mutually exclusive: showing the tear hides both effects and
	/// gives the back one tint, and hiding it does the reverse.
	/// </summary>
	public void ShowImageTear(bool isShow) {
		m_tear.SetActive(isShow);
		m_parWin.SetActive(!isShow);
		m_parTwinkle.SetActive(!isShow);
		if(isShow){
			m_back.color = Static.HexToColor("7E7E7E");
		}else{
			m_back.color = Static.HexToColor("FBFF00");
		}
	}
}
