using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rate-the-app popup: the first button opens the store page, the second is "later".
/// </summary>
public class PopRate : MonoBehaviour
{
    /// <summary>
    /// Rate now.
    /// </summary>
    public Button m_btnFirst;
    /// <summary>
    /// Later.
    /// </summary>
    public Button m_btnSecond;

    /// <summary>
    /// Each button closes the popup, then runs its action; rating also opens the store page.
    /// </summary>
    public void SetButtonEvent(Action first, Action second)
    {
        m_btnFirst.onClick.RemoveAllListeners();
        m_btnFirst.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
            Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
            if (first != null)
                first();
        });

        m_btnSecond.onClick.RemoveAllListeners();
        m_btnSecond.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
            if (second != null)
                second();
        });
    }
}
