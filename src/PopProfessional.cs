using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Try the infinite / PvP mode" popup: the first button goes to the mode, the second carries on.
/// </summary>
public class PopProfessional : MonoBehaviour
{
    /// <summary>
    /// Go to the mode.
    /// </summary>
    public Button m_btnFirst;
    /// <summary>
    /// No thanks.
    /// </summary>
    public Button m_btnSecond;

    /// <summary>
    /// Each button closes the popup, then runs its action. Listeners are replaced, so only the
    /// latest pair of actions is kept.
    /// </summary>
    public void SetButtonEvent(Action first, Action second)
    {
        m_btnFirst.onClick.RemoveAllListeners();
        m_btnFirst.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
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
