/*
 * Toggle handler that, when switched on, makes its language current in I2 Localization, updates
 * the culture and saves the choice through Static.
 */
using UnityEngine;
using UnityEngine.UI;


public class LanguageToggle : MonoBehaviour {

	public int m_languageIndex = 0;
	public string m_language = "English";

	public void SetLanguage(bool isOn)
	{
		if (isOn) {
			I2.Loc.LocalizationManager.CurrentLanguage = m_language;
			Static.ChangeCulture();
			Static.s_language = m_language;
			Static.s_languageIndex = m_languageIndex;
			Static.SaveUserData ();
        }
    }
}
