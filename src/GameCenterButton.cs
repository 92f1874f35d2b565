/*
 * Plays the Animator's on or off clip to match the given flag, and does nothing when no Animator
 * is assigned.
 */
using UnityEngine;

public class GameCenterButton : MonoBehaviour
{
    public Animator animator;

    public void ChangeState(bool state)
    {
        if (animator == null)
        {
            return;
        }

        if (state)
        {
            animator.Play("Gamecenter_on");
        }
        else
        {
            animator.Play("Gamecenter_off");
        }
    }
}
