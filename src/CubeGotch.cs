using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 해저갬에서 사용하는 큐브 겟치의 텍스트 UI를 담당하는 클래스.
/// </summary>
public class CubeGotch : MonoBehaviour
{
    public GameObject m_price;
    public GameObject m_usage;
    public Text m_usageCount;

    /// <summary>
    /// 이미지 설정.
    /// </summary>
    public void SetImage()
    {
        // Both are hidden first so exactly one shows: the owned cube count when the player has
        // cubes, otherwise the price.
        m_usage.SetActive(false);
        m_price.SetActive(false);

        // 보유한 큐브가 1개 이상인지에 따라 이미지 분기.
        if (Static.s_cubeCount > 0)
        {
            m_usage.SetActive(true);
            m_usageCount.text = Static.s_cubeCount.ToString("N0");
        }
        else
        {
            m_price.SetActive(true);
        }
    }
}
