/*
 * Ties a Tween to the slingshot cycle: ShootCallback runs Do and InitCallback runs Redo, and Redo
 * undoes what Do did. StopAfterShot plays before the shot and pauses or resets after it, while
 * PlayAfterShot does the opposite. In both modes, isStopToReset chooses a reset over a pause.
 */
using UnityEngine;

public class TweenAfterShot : MonoBehaviour
{
    public enum DoType
    {
        StopAfterShot,
        PlayAfterShot
    }

    public Tween tween;
    public DoType doType;
    public bool isStopToReset;

    private SlingShot shooter;

    private void Start()
    {
        if(tween == null)
        {
            tween = GetComponent<Tween>();
        }

        // The callbacks are subscribed only when StageManager exists at Start; otherwise the tween
        // never reacts to shots. OnDestroy unsubscribes so the slingshot stops calling into a
        // destroyed object.
        if (StageManager.Instance != null)
        {
            shooter = StageManager.Instance.shooter.GetComponent<SlingShot>();
            if (shooter != null)
            {
                shooter.InitCallback += Redo;
                shooter.ShootCallback += Do;
            }
        }
    }

    private void OnDestroy()
    {
        if (shooter != null)
        {
            shooter.InitCallback -= Redo;
            shooter.ShootCallback -= Do;
        }
    }

    private void Do()
    {
        if (tween != null)
        {
            if (doType == DoType.StopAfterShot)
            {
                if (!isStopToReset)
                {
                    tween.TweenPause();
                }
                else
                {
                    tween.TweenReset(true);
                }
            }
            else
            {
                tween.TweenStart();
            }
        }
    }

    private void Redo()
    {
        if (tween != null)
        {
            if (doType == DoType.StopAfterShot)
            {
                tween.TweenStart();
            }
            else
            {
                if(!isStopToReset)
                {
                    tween.TweenPause();
                }
                else
                {
                    tween.TweenReset(true);
                }
            }
        }
    }
}
