using System.Collections;
using UnityEngine;

/// <summary>
/// Animated UI icon (a ball of BallCounter): Show plays the show clip, Hide plays the hide clip and
/// then turns the object off.
/// </summary>
public class AnimationUI : MonoBehaviour
{
    public Animation animation;
    public AnimationClip showClip;
    public AnimationClip hideClip;

    public void Show()
    {
        StopAllCoroutines();
        gameObject.SetActive(true);
        PlayClip(showClip);
    }

    public void Hide()
    {
        StopAllCoroutines();
        // A coroutine needs an active object; an inactive icon is already hidden.
        if (!gameObject.activeInHierarchy)
            return;
        if (PlayClip(hideClip))
            StartCoroutine(HideAsync());
        else
            gameObject.SetActive(false);
    }

    IEnumerator HideAsync()
    {
        while (animation.isPlaying)
            yield return null;
        gameObject.SetActive(false);
    }

    bool PlayClip(AnimationClip clip)
    {
        if (animation == null || clip == null)
            return false;
        // Registered on first use, as ShotAnimation does.
        if (animation.GetClip(clip.name) == null)
            animation.AddClip(clip, clip.name);
        animation.Play(clip.name);
        return true;
    }
}
