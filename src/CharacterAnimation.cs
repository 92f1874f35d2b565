/*
 * Plays a character's legacy Animation clips. Idle clips run back to back, each picked at random,
 * and a one-shot clip (run, stop or warning) interrupts them. PlayAnimation stops the idle
 * coroutine and any running one-shot coroutine, then starts PlayAnimationAsync, which plays its
 * clip to the end; the idle chain restarts only when Idle is called again. Coroutines are started
 * and stopped by their method-name string, so renaming either coroutine means changing those
 * strings as well.
 */
using System;
using System.Collections;
using UnityEngine;

public class CharacterAnimation : MonoBehaviour
{
    public Animation animation;
    public AnimationClip[] idleClip;
    public AnimationClip runClip;
    public AnimationClip stopClip;
    public AnimationClip warningClip;
    /// <summary>
    /// True while PlayAnimationAsync runs, so PlayAnimation knows it must stop the previous
    /// one-shot coroutine before starting a new one.
    /// </summary>
    bool isPlayAnimation;

    Action m_endAction;

    public void Idle()
    {
        if (idleClip.Length > 0)
        {
            // The integer Range excludes its upper bound, so with three idle clips the pick is 0,
            // 1 or 2.
            int random = UnityEngine.Random.Range(0, idleClip.Length);
            PlayIdleAnimation(idleClip[random]);
        }
    }

    public void Run()
    {
        PlayAnimation(runClip);
    }

    public void Stop()
    {
        PlayAnimation(stopClip);
    }

    public void Warning(Action action)
    {
        m_endAction = action;
        PlayAnimation(warningClip);
    }

    public void PlayIdleAnimation(AnimationClip clip)
    {
        if (animation != null && clip != null)
        {
            StartCoroutine("PlayIdleAnimationAsync", clip);
        }
    }

    public IEnumerator PlayIdleAnimationAsync(AnimationClip clip)
    {
        if (animation != null && clip != null)
        {
            // Play finds clips by name, so a clip not yet on the Animation component is added
            // first under its own name.
            if (animation.GetClip(clip.name) == null)
            {
                animation.AddClip(clip, clip.name);
            }

            animation.Play(clip.name);
            while (animation.isPlaying)
            {
                yield return null;
            }
        }

        // Reached when the clip ends, or at once if the component or clip is null. It picks the
        // next random idle clip, so idle keeps looping until PlayAnimation stops this coroutine.
        Idle();
    }

    public void PlayAnimation(AnimationClip clip)
    {
        if (animation != null && clip != null)
        {
            if (isPlayAnimation)
            {
                StopCoroutine("PlayAnimationAsync");
            }

            StopCoroutine("PlayIdleAnimationAsync");
            StartCoroutine("PlayAnimationAsync", clip);
        }
    }

    public IEnumerator PlayAnimationAsync(AnimationClip clip)
    {
        if (animation != null && clip != null)
        {
            isPlayAnimation = true;
            if (animation.GetClip(clip.name) == null)
            {
                animation.AddClip(clip, clip.name);
            }
            // Stopping everything first makes the one-shot clip start from its beginning, even if
            // the same clip is already playing.
            animation.Stop();
            animation.Play(clip.name);
            while (animation.isPlaying)
            {
                yield return null;
            }
        }

        isPlayAnimation = false;

        // m_endAction is cleared as it runs, so a later Run or Stop does not invoke Warning's
        // action again. Idle is not resumed here.
        if (m_endAction != null)
        {
            Action endAction = m_endAction;
            m_endAction = null;
            endAction.Invoke();
        }
    }
}
