/*
 * Runs the daily roulette popup. The spin button plays a rewarded ad, then starts the wheel's
 * looping animation and unlocks the stop button. The stop button picks a random sector, turns the
 * wheel to it and plays the stop animation. When that finishes, the winning sector scales up and
 * its gold, cube and ball counts go to PopSpinResult. SectorData pairs an item type with a value
 * string.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class SectorData
{
    public ItemType m_item;
    public string m_value;
}

public class DailySpin : MonoBehaviour
{
    public AnimatorCallback m_animator;
    public Transform m_wheeler;
    public Transform m_sectorsParent;
    public Button m_button;
    public Button m_buttonStop;
    public Button m_buttonClose;
    public Sprite[] m_itemImages;

    public PopSpinResult m_popSpinResult;
    /// <summary>
    /// Set in the stop animation's callback, so a repeated callback for the same stop returns early
    /// and the winner is not scaled or reported twice; OnSpin clears it.
    /// </summary>
    bool isStopped;

    private void Start()
    {
        m_button.enabled = true;
        m_buttonStop.enabled = false;
        // The stop button also ignores raycasts, so it cannot be pressed until the wheel is
        // looping.
        m_buttonStop.GetComponent<Image>().raycastTarget = false;
    }

    private void OnEnable()
    {
        for (int i = 0; i < m_sectorsParent.childCount; i++)
        {
            // Resets the previous winner's enlarged scale when the popup opens again.
            m_sectorsParent.GetChild(i).localScale = Vector3.one;
        }
    }

    // automatically called from Button.
    public void OnSpin()
    {
        // 광고를 시청하여야 룰렛을 시작.
        DGSingleton<AdMobScript>.Instance.ShowRewardVideo(() =>
        {
            // run Wheeler animation
            if (m_button)
            {
                m_button.enabled = false;
            }

            if (m_buttonClose)
            {
                m_buttonClose.gameObject.SetActive(false);
            }

            isStopped = false;

            if (m_sectorsParent)
            {
                for (int i = 0; i < m_sectorsParent.childCount; i++)
                {
                    m_sectorsParent.GetChild(i).DOScale(Vector3.one, 0);
                }
            }

            if (m_animator)
            {
                m_animator.Play("Wheeler_start", () =>
                {
                    // The wheel's rotation is zeroed before the loop starts, undoing the angle
                    // that the previous stop set.
                    m_wheeler.localRotation = Quaternion.Euler(Vector3.zero);
                    m_animator.Play("Wheeler_start_loop", () => { });

                    if (m_buttonStop)
                    {
                        m_buttonStop.GetComponent<Image>().raycastTarget = true;
                        m_buttonStop.enabled = true;
                    }
                });
            }
        },
        () =>
        {
            if (TitleUI.Instance != null)
            {
                // Runs when no ad can be shown: a notice popup opens, and the wheel and buttons
                // stay as they were.
                TitleUI.Instance.m_popupAdEmpty.SetActive(true);
            }
        });
    }

    // automatically called from Button.
    public void OnStop()
    {
        // Disabled at once so a second press cannot pick another sector during the stop animation.
        m_buttonStop.enabled = false;
        m_buttonStop.GetComponent<Image>().raycastTarget = false;

        // The wheel turns to sectorIndex * 30 degrees, so 4 gives 120. Child sectorIndex is taken as
        // the winner, so the sector children are ordered in 30-degree steps.
        int sectorIndex = UnityEngine.Random.Range(0, 12); // 12 sections
        m_wheeler.localRotation = Quaternion.Euler(new Vector3(0, 0, sectorIndex * 30));

        // stop and show animation
        m_animator.Play("Wheeler_start_Stop", () => 
        {
            if (isStopped)
            {
                return;
            }

            m_sectorsParent.GetChild(sectorIndex).DOScale(new Vector3(1.1f, 1.1f, 1f), 0.2f).SetEase(Ease.OutBounce)
            .OnComplete(() => 
            {
                m_button.enabled = true;
                m_buttonClose.gameObject.SetActive(true);
                m_popSpinResult.SetPopData(m_sectorsParent.GetChild(sectorIndex).GetComponent<Sector>().m_GoldCount,
                    m_sectorsParent.GetChild(sectorIndex).GetComponent<Sector>().m_CubeCount,
                    m_sectorsParent.GetChild(sectorIndex).GetComponent<Sector>().m_BallCount);
            });

            isStopped = true;
        });
    }
}
