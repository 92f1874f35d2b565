/*
 * Displays one equipment slot: its level decides whether the toggle and image are usable, how many
 * of the three stars light up and the +level label, and the enchant button opens PopCharacter's
 * enchant popup for this slot.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ItemData : MonoBehaviour {

	public Image m_imageItem;
	public Text m_itemLevel;
	public Image[] m_itemStars;
	public Button m_btnEnchant;
	// Use this for initialization
	void Start () {
		m_btnEnchant.onClick.AddListener (
			() => 
			{
				PopCharacter.Instance.OnShowEnchantPop(transform);
			}
		);
	}
	
	public void SetLevel(int level)
	{
		//Item available
		if (level > 0) {
			GetComponent<Toggle> ().enabled = true;
			GetComponent<Toggle> ().graphic.gameObject.SetActive (true);
			m_imageItem.color = new Color (1f, 1f, 1f);
		} else {
			GetComponent<Toggle> ().enabled = false;
			GetComponent<Toggle> ().graphic.gameObject.SetActive (false);
			m_imageItem.color = new Color (0f, 0f, 0f);
		}

		//Item Stars
		for (int i = 0; i < m_itemStars.Length; i++) {
			m_itemStars [i].color = new Color (0f, 0f, 0f);
		}
		if (level > 0 && level <= 3) {
			m_itemStars [0].color = new Color (1f, 1f, 1f);
		} else if(level > 3 && level <= 6)
		{
			m_itemStars [0].color = new Color (1f, 1f, 1f);
			m_itemStars [1].color = new Color (1f, 1f, 1f);
		} else if(level > 6 && level <= 10)
		{
			m_itemStars [0].color = new Color (1f, 1f, 1f);
			m_itemStars [1].color = new Color (1f, 1f, 1f);
			m_itemStars [2].color = new Color (1f, 1f, 1f);
		}

		//Item Level Text
		if (level > 0) {

			m_itemLevel.gameObject.SetActive (true);
			m_itemLevel.text = string.Format (level == 10 ? "+{0}(MAX)" : "+{0}", level);
		} else {
			// The label object is only emptied here, not hidden.
			m_itemLevel.text = string.Empty;
		}
	}
}
