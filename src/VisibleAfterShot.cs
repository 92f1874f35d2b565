/*
 * Hides or shows an object when the slingshot fires and restores it when the shot is reset,
 * depending on doType. In Awake it subscribes to the shooter's InitCallback and ShootCallback, and
 * Start applies the reset state so the object begins correct. When no Renderer is found it falls
 * back to activating or deactivating the whole GameObject.
 */
using UnityEngine;

public class VisibleAfterShot : MonoBehaviour
{
    public enum DoType
    {
        VisibleAfterShot,
        InvisibleAfterShot,
    }

    public Renderer renderer;
    public DoType doType;
    public bool isStopToReset;

    SlingShot shooter;

    void Awake()
    {
        if (renderer == null)
        {
            renderer = GetComponent<Renderer>();
        }

        // Without a StageManager, no subscription is made and only the initial Redo in Start ever
        // runs.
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

    void Start()
    {
        Redo();
    }

    void OnDestroy()
    {
        // Unsubscribing here stops the shooter from calling into a destroyed component.
        if (shooter != null)
        {
            shooter.InitCallback -= Redo;
            shooter.ShootCallback -= Do;
        }
    }

    /// <summary>
    /// Applies the after-shot state: VisibleAfterShot turns the object on, and InvisibleAfterShot
    /// turns it off.
    /// </summary>
    void Do()
    {
        if (doType == DoType.VisibleAfterShot)
        {
            if (renderer != null)
            {
                renderer.enabled = true;
            }
            else
            {
                gameObject.SetActive(true);
            }
        }
        else
        {
            if (renderer != null)
            {
                renderer.enabled = false;
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Applies the opposite of Do, so a reset undoes whatever the last shot did.
    /// </summary>
    void Redo()
    {
        if (doType == DoType.VisibleAfterShot)
        {
            if (renderer != null)
            {
                renderer.enabled = false;
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            if (renderer != null)
            {
                renderer.enabled = true;
            }
            else
            {
                gameObject.SetActive(true);
            }
        }
    }
}
