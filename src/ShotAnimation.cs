/*
 * Drives the shooter character's animations and aim around a shot. Start plays the opening clip
 * and then calls StageManager.GameStart. Shot fires the SlingShot and switches LateUpdate from
 * easing lookAtBall back to its rest rotation to following the ball. StageManager's next, clear
 * and fail events reset the pose, play a random clear clip before running its callback, or play
 * the game-over clip.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShotAnimation : MonoBehaviour
{
    public SlingShot shooter;
    public Animation animation;
    public AnimationClip GameStartClip;
    public AnimationClip[] GameClearClip;
    public AnimationClip GameOverClip;
    public AnimationClip ShotRightClip;
    public AnimationClip ShotLeftClip;
    public AnimationClip ShotResetClip;
    public AnimationClip ShotRightSmallClip;
    public AnimationClip ShotLeftSmallClip;
    public AnimationClip ShotResetSmallClip;

    public Transform lookAtBall;
    public Transform ball;

    bool isStart;
    bool isShot;
    public float damping = 6.0f;
    public bool smooth = true;
    /// <summary>
    /// Local rotation that lookAtBall eases back to while no shot is in flight; captured at Start
    /// and again at each Shot.
    /// </summary>
    Quaternion targetRotation;

    void Awake()
    {
        StageManager.nextAction += InitAnimation;
        StageManager.clearAction += HoleIn;
        StageManager.failAction += GameOver;
    }

    void OnDestroy()
    {
        StageManager.nextAction -= InitAnimation;
        StageManager.clearAction -= HoleIn;
        StageManager.failAction -= GameOver;
    }

    void LateUpdate()
    {
        if (isShot)
        {
            if (ball != null && lookAtBall != null)
            {
                if (smooth)
                {
                    Quaternion rotation = Quaternion.LookRotation(ball.position - lookAtBall.position);
                    // Slerp by deltaTime * damping: at 60 fps with damping 6, each frame closes
                    // about a tenth of the remaining angle.
                    lookAtBall.rotation = Quaternion.Slerp(lookAtBall.rotation, rotation, Time.deltaTime * damping);
                }
                else
                {
                    lookAtBall.LookAt(ball);
                }
            }
        }
        else
        {
            if (lookAtBall != null)
                lookAtBall.localRotation = Quaternion.Slerp(lookAtBall.localRotation, targetRotation, Time.deltaTime * damping);
        }
    }

    void Start()
    {
        // Freezing the Rigidbody's rotation keeps physics from rotating lookAtBall while
        // LateUpdate sets its rotation.
        if(lookAtBall != null && lookAtBall.GetComponent<Rigidbody>())
            lookAtBall.GetComponent<Rigidbody>().freezeRotation = true;

        if (lookAtBall != null)
        {
            targetRotation = lookAtBall.localRotation;
        }

        if (GameStartClip != null)
        {
            StartCoroutine(PlayAnimationAsync(GameStartClip, () =>
            {
                if (StageManager.Instance != null)
                {
                    StageManager.Instance.GameStart();
                }
            }));
        }
        else
        {
            if (StageManager.Instance != null)
            {
                StageManager.Instance.GameStart();
            }
        }
    }

    void InitAnimation()
    {
        // A negative s_curCharacterPosY selects the Small variants of the reset and shot clips,
        // here and in PlayAnimation.
        if (Static.s_curCharacterPosY < 0)
        {
            PlayAnimationProcess(ShotResetSmallClip);
        }
        else
        {
            PlayAnimationProcess(ShotResetClip);
        }
        // Clearing isShot makes LateUpdate ease lookAtBall back to targetRotation.
        isShot = false;
    }

    public void PlayAnimation(bool isLeft = false)
    {
        if (isLeft == false)
        {
            if (Static.s_curCharacterPosY < 0)
            {
                PlayAnimationProcess(ShotRightSmallClip);
            }
            else
            {
                PlayAnimationProcess(ShotRightClip);
            }
        }
        else
        {
            if (Static.s_curCharacterPosY < 0)
            {
                PlayAnimationProcess(ShotLeftSmallClip);
            }
            else
            {
                PlayAnimationProcess(ShotLeftClip);
            }
        }
    }

    void HoleIn(System.Action callback)
    {
        if (animation != null && GameClearClip != null && GameClearClip.Length > 0)
        {
            // Random.Range with int bounds excludes the upper bound, so any clear clip in the
            // array can be picked.
            StartCoroutine(PlayAnimationAsync(GameClearClip[Random.Range(0, GameClearClip.Length)], callback));
        }
        else
        {
            if(callback != null)
                callback();
        }
    }

    void GameOver()
    {
        PlayAnimationProcess(GameOverClip);
    }

    public void Shot()
    {
        if (shooter != null)
        {
            shooter.ShootBall();

            if (lookAtBall != null)
            {
                // The rotation at the moment of shooting becomes the pose that is restored after
                // InitAnimation.
                targetRotation = lookAtBall.localRotation;
            }

            isShot = true;
        }
    }

    public void PlayAnimationProcess(AnimationClip clip)
    {
        if (animation != null && clip != null)
        {
            // On first use a clip is added to the Animation under its own name, so any
            // AnimationClip field can then be played by name.
            if (animation.GetClip(clip.name) == null)
            {
                animation.AddClip(clip, clip.name);
            }
            animation.Play(clip.name);
        }
    }

    IEnumerator PlayAnimationAsync(AnimationClip clip, System.Action callback)
    {
        if (animation != null && clip != null)
        {
            PlayAnimationProcess(clip);

            // Waits until no clip is playing. With no Animation or clip there is no yield, so the
            // callback runs inside StartCoroutine itself.
            while (animation.isPlaying)
                yield return null;
        }

        if (callback != null)
        {
            callback();
            callback = null;
        }
    }
}
