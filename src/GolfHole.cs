/*
 * Detects a ball entering a golf hole's trigger, scores it once and hands off to HoleManager.
 * OnTriggerEnter counts how many holes in the shared hole list are already holed and works out a
 * gold reward. It then passes a callback to PlayCoinParticle, which runs it either after the coin
 * particle's duration via PlayIdleAnimationAsync or at once. The callback asks HoleManager to hide
 * this hole, animates the gold text, adds the gold to Static.s_goldCount and saves. The ball is
 * then frozen or deactivated, and isHoleIn is latched so later triggers are ignored.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;

public class GolfHole : MonoBehaviour
{
    public HoleManager holeManager;
    public GameObject particlePrefab;
    public Transform particleTarget;

    private GameObject m_coinParticle;
    private bool isHoleIn;
    /// <summary>
    /// Position of this hole in HoleManager.holeList after the shuffle; HideHoleAnimation uses it
    /// to pick which hole's clip to play.
    /// </summary>
    private int HoleIndex;

    public void SetIndex(int index)
    {
        HoleIndex = index;
    }

    void OnTriggerEnter(Collider c)
    {
        // The latch is set at the end of this method, so each hole reacts only to the first ball
        // that enters it.
        if (isHoleIn)
            return;

        if (holeManager != null && StageManager.Instance != null)
        {
            if (!StageManager.Instance.isInfinite)
            {
                // This hole is not latched yet, so the count covers only the other holes; holeIn +
                // 1 is the number holed including this one.
                int holeIn = 0;
                for (int i = 0; i < holeManager.holeList.Count; i++)
                {
                    if (holeManager.holeList[i].hole.GetHoleIn())
                        holeIn++;
                }

                c.enabled = false;
                StageManager.Instance.CheckFlag(holeIn + 1);

                if (GameManager.Instance != null)
                {
                    // Worked example: stage 23 gives coinValue 3; with playCount 1, hitMaxCount 5
                    // and a hit count of 4, goldCount = 15 - 3 - 3 = 9. A negative total is
                    // clamped to 0.
                    int coinValue = GameManager.Instance.selectedStage / 10 + 1;
                    int playCount = Static.s_mapData[GameManager.Instance.selectedStage].GetPlayCount();

                    int goldCount = coinValue * 5 - playCount * coinValue;
                    goldCount -= (StageManager.Instance.hitMaxCount - StageManager.Instance.GetHitCount()) * coinValue;
                    if (goldCount <= 0)
                        goldCount = 0;

                    // holeIn >= Count - 1 means every other hole is already holed, so this is the
                    // last one, and only then is gold paid. With three or more hits the camera
                    // zoom effect also plays and selectedStage is clamped to the last stage index.
                    if (holeIn >= holeManager.holeList.Count - 1 && StageManager.Instance.GetHitCount() >= 3)
                    {
                        GameCamera.Instance.ZoomInClearEffect(new Vector2(transform.position.x, transform.position.y));
                        if (GameManager.Instance.selectedStage >= GameManager.Instance.stageCount)
                        {
                            GameManager.Instance.selectedStage = GameManager.Instance.stageCount - 1;
                        }
                        PlayCoinParticle(goldCount, () =>
                        {
                            holeManager.HideHoleAnimation(HoleIndex);
                            if (StageManager.Instance.ui.goldText)
                            {
                                DGSingleton<DGAnimation>.Instance.AnimateNumberUGUI(StageManager.Instance.ui.goldText, Static.s_goldCount, Static.s_goldCount + goldCount, 1f, "N0");
                                StageManager.Instance.ui.goldText.transform.DOPunchScale(new Vector3(0.15f, 0.15f, 0.15f), 0.3f, 10, 1);
                            }
                            Static.s_goldCount += goldCount;
                            Static.SaveUserData();
                        });
                    }
                    else if (holeIn >= holeManager.holeList.Count - 1)
                    {
                        PlayCoinParticle(goldCount, () =>
                        {
                            holeManager.HideHoleAnimation(HoleIndex);
                            if (StageManager.Instance.ui.goldText)
                            {
                                DGSingleton<DGAnimation>.Instance.AnimateNumberUGUI(StageManager.Instance.ui.goldText, Static.s_goldCount, Static.s_goldCount + goldCount, 1f, "N0");
                                StageManager.Instance.ui.goldText.transform.DOPunchScale(new Vector3(0.15f, 0.15f, 0.15f), 0.3f, 10, 1);
                            }
                            Static.s_goldCount += goldCount;
                            Static.SaveUserData();
                        });
                    }
                    else
                    {
                        // When holes remain there is no gold, only the hide animation, which moves
                        // the stage on through HoleManager.
                        holeManager.HideHoleAnimation(HoleIndex);
                    }
                }
                else
                {
                    holeManager.HideHoleAnimation(HoleIndex);
                }
            }
            else
            {
                // Infinite mode pays InfiniteCount + 1 gold on every hole, e.g. 4 gold when
                // InfiniteCount is 3.
                PlayCoinParticle(StageManager.Instance.InfiniteCount + 1, () =>
                {
                    holeManager.HideHoleAnimation(HoleIndex);
                    if (StageManager.Instance.ui.goldText)
                    {
                        DGSingleton<DGAnimation>.Instance.AnimateNumberUGUI(StageManager.Instance.ui.goldText, Static.s_goldCount, Static.s_goldCount + (StageManager.Instance.InfiniteCount + 1), 1f, "N0");
                        StageManager.Instance.ui.goldText.transform.DOPunchScale(new Vector3(0.15f, 0.15f, 0.15f), 0.3f, 10, 1);
                    }
                    Static.s_goldCount += (StageManager.Instance.InfiniteCount + 1);
                    Static.SaveUserData();
                });
            }
        }

        if (particlePrefab != null)
        {
            // This fallback runs after PlayCoinParticle has already been called, so the coin
            // effect above needs particleTarget assigned beforehand.
            if (particleTarget == null)
                particleTarget = transform;
            Instantiate(particlePrefab, particleTarget.position, particleTarget.rotation);
        }

        // A ball with a Rigidbody is held in place by making it kinematic; anything else is
        // deactivated.
        Rigidbody rigidBody = c.GetComponent<Rigidbody>();
        if (rigidBody != null)
        {
            rigidBody.isKinematic = true;
        }
        else
        {
            c.gameObject.SetActive(false);
        }

        isHoleIn = true;
    }

    /// <summary>
    /// Spawns the stage's coin effect under particleTarget, rotated -90 degrees on x and scaled to
    /// 0.1 in y, and sizes its emission to the reward: 9 gold gives a rate of 19.
    /// </summary>
    public void PlayCoinParticle(float goldCount, Action action)
    {
        if (StageManager.Instance.m_parCoinObject != null && particleTarget != null)
        {
            m_coinParticle = Instantiate(StageManager.Instance.m_parCoinObject);
            m_coinParticle.transform.SetParent(particleTarget);
            m_coinParticle.transform.localPosition = Vector3.zero;
            m_coinParticle.transform.localRotation = Quaternion.Euler(new Vector3(-90, 0, 0));
            m_coinParticle.transform.localScale = new Vector3(1, 0.1f, 1);

            if (m_coinParticle.GetComponent<ParticleSystem>())
            {
                // 알맹이 개수
                ParticleSystemExtension.SetEmissionRate(m_coinParticle.GetComponent<ParticleSystem>(), (goldCount) * 2f + 1);
            }
        }

        // m_coinParticle keeps the last spawned instance; when one exists the callback is
        // deferred, otherwise it runs synchronously.
        if (m_coinParticle != null)
        {
            StartCoroutine("PlayIdleAnimationAsync", action);
        }
        else
        {
            action();
        }
    }

    /// <summary>
    /// Waits one full duration of the coin particle system before invoking the callback, so the
    /// hole hides and the gold updates after the coins play.
    /// </summary>
    public IEnumerator PlayIdleAnimationAsync(Action action)
    {
        if (m_coinParticle != null)
        {
            yield return new WaitForSeconds(m_coinParticle.GetComponent<ParticleSystem>().duration);
        }
        action();
    }

    /// <summary>
    /// Read by the other holes and by HoleManager to count holed holes and to hide their off-screen
    /// marks.
    /// </summary>
    public bool GetHoleIn()
    {
        return isHoleIn;
    }
}
