using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Double your gold" popup: ClearUI and ContinueUI fill its texts and hook its ad button.
/// </summary>
public class PopDouble : MonoBehaviour
{
    /// <summary>
    /// Gold earned as it is.
    /// </summary>
    public Text m_textOriginGold;
    /// <summary>
    /// Gold after doubling.
    /// </summary>
    public Text m_textDoubleGold;
    /// <summary>
    /// Watch an ad to double; the dialogs set its listener.
    /// </summary>
    public Button m_btnAds;
}
