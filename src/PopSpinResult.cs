using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The daily wheel's result popup: shows the won sector's rewards and grants them at once.
/// </summary>
public class PopSpinResult : MonoBehaviour
{
    public Text m_textGold;
    public Text m_textCube;
    public Text m_textBall;
    /// <summary>
    /// Reward rows, each shown only when its count is above 0.
    /// </summary>
    public GameObject m_gold;
    public GameObject m_cube;
    public GameObject m_ball;

    public void SetPopData(int gold, int cube, int ball)
    {
        m_textGold.text = "+" + gold.ToString("N0");
        m_textCube.text = "+" + cube.ToString("N0");
        m_textBall.text = "+" + ball.ToString("N0");
        m_gold.SetActive(gold > 0);
        m_cube.SetActive(cube > 0);
        m_ball.SetActive(ball > 0);
        gameObject.SetActive(true);

        // Granted and saved when shown, so closing the popup cannot lose the prize. Balls are lives.
        Static.s_goldCount += gold;
        Static.s_cubeCount += cube;
        Static.s_lifeCount += ball;
        Static.SaveUserData();

        if (TitleUI.Instance != null)
        {
            TitleUI.Instance.SetGoldText();
            TitleUI.Instance.SetGotchaBtn();
        }
    }
}
