/*
 * Manages a stage's holes: it shuffles their order, places the shooter, sets up the wind display,
 * and plays the show and hide animations that drive stage progress. SetShooter must run first,
 * because it stores the wind, the infinite-mode flag and the hole marks that Update then refreshes
 * every frame. ShowHole opens the holes one by one. HideHole is called by GolfHole with its
 * shuffled index; it counts hidden holes and tells StageManager to go Next or show the Result. The
 * first instance is kept in the static Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Per-hole inspector setup: the Animation and clip names used to show and hide it, whether its
/// object is toggled active around those clips, where a wind counter is spawned, and its GolfHole.
/// </summary>
[System.Serializable]
public class HoleInfo
{
    public Animation target;
    public string showClip;
    public string hideClip;
    public bool isObjectHide;
    public Transform windPosition;
    public GolfHole hole;
}

public class HoleManager : MonoBehaviour
{
    public float windMultiply = 1;
    public List<HoleInfo> holeList;
    public GameObject WindPrefab;
    public Transform shooterPosition;
    public Transform stageNumberPosition;
    public ParticleSystem windParticle;
    public ParticleSystem noWindParticle;

    public float holeOpenDelay = 0.5f;
    public bool isFollowCamera = true;
    public bool isRandom = true;

    /// <summary>
    /// Number of holes whose hide animation has finished; compared with holeList.Count to choose
    /// between Next and Result.
    /// </summary>
    int hideCount;
    float windValue;
    /// <summary>
    /// World y of the bottom edge of the view, recomputed on each mark check.
    /// </summary>
    float bottomPosition;

    bool isHoleAnimation;
    bool isHideHoleAnimation;
    bool isInfinite;

    bool isCheckMarks;
    Transform[] holeMarks;

    public static HoleManager Instance;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            // A second HoleManager destroys its whole GameObject, leaving the first one as
            // Instance.
            Destroy(gameObject);
            return;
        }
    }

    void OnDestroy()
    {
        if (Instance != null && Instance == this)
        {
            Instance = null;
        }
    }

    void Start()
    {
        Shuffle();
    }

    void Update()
    {
        if (isCheckMarks)
        {
            if (isFollowCamera)
                CheckHoleMarks();
        }
    }

    void Shuffle()
    {
        if (holeList != null)
        {
            if (isRandom)
            {
                if (holeList.Count > 0)
                {
                    // Each index is swapped with a random index from 0 to count - 1, since the int
                    // overload of Range excludes its upper bound.
                    int count = holeList.Count;
                    for (int i = 0; i < count; i++)
                    {
                        int randomValue = Random.Range(0, count);
                        HoleInfo temp = holeList[i];
                        holeList[i] = holeList[randomValue];
                        holeList[randomValue] = temp;
                    }

                    // Indices are pushed to the holes after shuffling so each GolfHole's HoleIndex
                    // matches its list position, which HideHole relies on.
                    for (int i = 0; i < count; i++)
                    {
                        if (holeList[i].hole != null)
                            holeList[i].hole.SetIndex(i);
                    }
                }
            }
        }
    }

    void CheckHoleMarks()
    {
        if (holeMarks != null)
        {
            Vector3 pos = Vector3.zero;
            // Converts the viewport's bottom-left corner, at a depth of minus the camera's z, into
            // world space and keeps only its y: the bottom edge of the view at that depth.
            bottomPosition = Camera.main.ViewportToWorldPoint(Vector3.forward * -Camera.main.transform.position.z).y;

            for (int i = 0; i < holeMarks.Length; i++)
            {
                // Marks are paired with holes by index; marks beyond the hole count are hidden.
                if (i < holeList.Count)
                {
                    pos = holeList[i].hole.transform.position;
                    pos.y += 3.0f;

                    if (!holeList[i].hole.GetHoleIn())
                    {
                        Vector3 viewPort = Camera.main.WorldToViewportPoint(pos);
                        // When the point 3 units above an unholed hole falls below the screen, its
                        // mark is clamped to the bottom edge and raised by half its y scale.
                        if (viewPort.y < 0f)
                        {
                            pos.y = bottomPosition + holeMarks[i].localScale.y / 2f;
                            holeMarks[i].position = pos;
                            holeMarks[i].gameObject.SetActive(true);
                        }
                        else
                        {
                            holeMarks[i].gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        holeMarks[i].gameObject.SetActive(false);
                    }
                }
                else
                {
                    holeMarks[i].gameObject.SetActive(false);
                }
            }
        }
    }

    public Vector3 GetStageNumberPosition()
    {
        if (stageNumberPosition != null)
        {
            return stageNumberPosition.position;
        }
        return Vector3.zero;
    }

    public void SetShooter(bool isInfiniteMode, Transform shooter, float wind = 0, Transform[] marks = null)
    {
        isInfinite = isInfiniteMode;
        if (shooter != null && shooterPosition != null)
        {
            shooter.transform.position = shooterPosition.transform.position;
            shooter.transform.rotation = shooterPosition.transform.rotation;
        }

        if (StageManager.Instance != null)
        {
            StageManager.Instance.SetFollowCamera(isFollowCamera);
            // WeakWind moves the wind one step toward zero: -2 becomes -1, 3 becomes 2, and 0 is
            // unchanged.
            if (StageManager.Instance.usedSkill == Skill.WeakWind)
            {
                if (wind < 0)
                {
                    wind++;
                }
                else if (wind > 0)
                {
                    wind--;
                }
            }
        }
        windValue = wind;

        if (windParticle != null)
        {
            for (int i = 0; i < StageManager.Instance.ui.windImages.Length; i++)
            {
                if (StageManager.Instance.ui.windImages[i])
                    StageManager.Instance.ui.windImages[i].SetActive(false);
            }
            // windImages is indexed by wind + 3, so wind -3 shows entry 0 and wind 2 shows entry
            // 5; no image is shown when there is no wind.
            if (windValue != 0)
                StageManager.Instance.ui.windImages[(int)windValue+3].SetActive(true);

            if (wind == 0)
            {
                windParticle.gameObject.SetActive(false);

                if (noWindParticle != null)
                {
                    noWindParticle.gameObject.SetActive(true);
                }
            }
            else
            {
                if (noWindParticle != null)
                {
                    noWindParticle.gameObject.SetActive(false);
                }

                Vector3 pos = Vector3.zero;
                Vector3 position = windParticle.transform.position;
                // The wind particles start at the left viewport edge for positive wind and at the
                // right edge for negative wind, and startSpeed carries the wind's sign and size.
                if (wind > 0)
                {
                    pos = Camera.main.ViewportToWorldPoint(new Vector3(0, 0.5f, -Camera.main.transform.position.z));
                    position.x = pos.x;
                    windParticle.transform.position = position;
                }
                else
                {
                    pos = Camera.main.ViewportToWorldPoint(new Vector3(1, 0.5f, -Camera.main.transform.position.z));
                    position.x = pos.x;
                    windParticle.transform.position = position;
                }
                windParticle.startSpeed = wind * windMultiply;

                // The rate grows with wind strength: 1 for a wind of magnitude 1 (raised from 0),
                // 3 for magnitude 2, 6 for magnitude 3.
                float emissionRate = (Mathf.Abs(wind)-1) * 3.0f;
                if (emissionRate == 0)
                    emissionRate = 1;
                ParticleSystemExtension.SetEmissionRate(windParticle, emissionRate);
                windParticle.gameObject.SetActive(true);
            }
        }

        holeMarks = marks;
        // Turns on the per-frame mark check in Update.
        isCheckMarks = true;
    }

    public void PlayHoleAnimation()
    {
        // Requests made while the show sequence is running are ignored.
        if (!isHoleAnimation)
        {
            StartCoroutine("ShowHole");
        }
    }

    public void HideHoleAnimation(int holeIndex)
    {
        // Requests made while another hide is in progress are dropped, not queued.
        if (!isHideHoleAnimation)
        {
            StartCoroutine("HideHole", holeIndex);
        }
    }

    IEnumerator ShowHole()
    {
        Animation target = null;
        isHoleAnimation = true;
        for (int i=0; i < holeList.Count; i++)
        {
            target = holeList[i].target;
            string showClip = holeList[i].showClip;
            bool isObjectHide = holeList[i].isObjectHide;

            if (target != null)
            {
                if(isObjectHide)
                    target.gameObject.SetActive(true);
                target.Play(showClip);
            }

            if (windValue != 0)
            {
                if (WindPrefab != null)
                {
                    if (holeList[i].windPosition != null)
                    {
                        GameObject windObject = Instantiate(WindPrefab);
                        windObject.transform.SetParent(holeList[i].windPosition, false);
                        WindCounter windCounter = windObject.GetComponent<WindCounter>();

                        if (windCounter != null)
                        {
                            windCounter.SetWind(windValue);
                        }
                    }
                }
            }

            // Infinite mode opens only the first hole and skips the delay.
            if (isInfinite)
                break;

            // Outside infinite mode every hole, the last included, is followed by holeOpenDelay
            // seconds before isHoleAnimation clears.
            yield return new WaitForSeconds(holeOpenDelay);
        }
        isHoleAnimation = false;
    }

    IEnumerator HideHole(int index)
    {
        Animation target = null;
        isHideHoleAnimation = true;
        if (index >= 0)
        {
            target = holeList[index].target;
            string hideClip = holeList[index].hideClip;
            bool isObjectHide = holeList[index].isObjectHide;

            if (target != null)
            {
                target.Play(hideClip);
                // Waits frame by frame until the Animation component stops playing before hiding
                // the object or reporting progress.
                while (target.isPlaying)
                    yield return null;

                if (isObjectHide)
                    target.gameObject.SetActive(false);
            }

            hideCount++;

            if (StageManager.Instance != null)
            {
                // In infinite mode every holed ball ends the round. Otherwise Next is called until
                // every hole has been hidden, and then Result.
                if (isInfinite)
                {
                    StageManager.Instance.Result();
                }
                else
                {
                    if (hideCount >= holeList.Count)
                    {
                        StageManager.Instance.Result();
                    }
                    else
                    {
                        StageManager.Instance.Next();
                    }
                }
            }
        }
        // Cleared only after Next or Result returns, so a hide requested during those calls is
        // dropped.
        isHideHoleAnimation = false;
    }
}
