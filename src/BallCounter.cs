/*
 * Shows a row of ball icons that matches a count, and swaps the background sprite between an
 * infinite look and a normal look. SetBallCount compares the requested count with the last one it
 * applied and changes only the icons in between. It hides them when the count drops and shows them
 * when it rises, either at once or through the AnimationUI Show and Hide calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallCounter : MonoBehaviour
{
    public AnimationUI[] balls;
    public bool isAnimation;

    public Sprite[] m_ballBgs;

    /// <summary>
    /// Last count applied by SetBallCount. It starts at 0, so the first call with a positive count
    /// reveals icons from index 0.
    /// </summary>
    private int count = 0;

    /// <summary>
    /// Sprite 1 is used for infinite mode and sprite 0 otherwise. With fewer than two sprites the
    /// background is left unchanged.
    /// </summary>
    public void SetBallBg(bool isInfinite)
    {
        if(isInfinite)
        {
            if (m_ballBgs.Length > 1)
            {
                GetComponent<Image>().sprite = m_ballBgs[1];
            }
        }
        else
        {
            if (m_ballBgs.Length > 1)
            {
                GetComponent<Image>().sprite = m_ballBgs[0];
            }
        }
    }

    public void SetBallCount(int ballCount, bool isAni = true)
    {
        if (balls != null && count != ballCount)
        {
            // A requested count larger than the number of icons is ignored, and count keeps its
            // old value.
            if (balls.Length >= ballCount)
            {
                for (int i = 0; i < balls.Length; i++)
                {
                    if (count > ballCount)
                    {
                        // When decreasing, every icon from the new count up to the old one is
                        // hidden, so a drop of more than one leaves no extra icon visible.
                        if (i > ballCount - 1 && i < count)
                        {
                            if (!isAnimation || !isAni)
                            {
                                balls[i].gameObject.SetActive(false);
                            }
                            else
                            {
                                balls[i].gameObject.SetActive(true);
                                balls[i].Hide();
                            }
                        }
                    }
                    else
                    {
                        if (count < ballCount)
                        {
                            if (i > count - 1 && i < ballCount)
                            {
                                if (!isAnimation || !isAni)
                                {
                                    balls[i].gameObject.SetActive(true);
                                }
                                else
                                {
                                    balls[i].gameObject.SetActive(true);
                                    balls[i].Show();
                                    // On the animated path the loop stops after the first new
                                    // icon, at index count. For example, going from 2 to 4
                                    // animates only icon 2, while count is still set to 4.
                                    break;
                                }
                            }
                        }
                    }
                }
                count = ballCount;
            }
        }
    }
}
