using DG.Tweening;
using UnityEngine;

/// <summary>
/// Activate, Deactivate 없이 알파 값을 이용해 Canvas 보이기/숨기기
/// </summary>
public class CanvasAlphaScript : MonoBehaviour
{
    public float m_duration = 0.3f;

    /// <summary>
    /// Fades the CanvasGroup alpha over m_duration seconds and never changes the active state.
    /// </summary>
    public void SetVisible(bool isVisible)
    {
        if (isVisible)
        {
            GetComponent<CanvasGroup>().DOFade(1, m_duration);
        }
        else
        {
            GetComponent<CanvasGroup>().DOFade(0, m_duration);
        }
    }
}
