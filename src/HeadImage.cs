/*
 * Shows a character head sprite, chosen by index from CharacterManager, in a lazily found single
 * HeadImage.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using HedgehogTeam.EasyTouch;

public class HeadImage : MonoBehaviour {

	public Image m_headImage;

	private static HeadImage _instance;

	public static HeadImage Instance
	{
		get
		{
			// The lookup repeats whenever the cached object is missing or destroyed, since a
			// destroyed Unity object tests false.
			if (!_instance)
			{
				_instance = FindObjectOfType(typeof(HeadImage)) as HeadImage;
			}
			return _instance;
		}
	}

	public void SetImage(int index)
	{
		if (CharacterManager.Instance.m_heads.Count > index) {
			if (m_headImage && CharacterManager.Instance.m_headImages.Count > index) {
				m_headImage.sprite = CharacterManager.Instance.m_headImages [index];
			}
		}
	}
}
