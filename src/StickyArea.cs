/*
 * Holds a rigidbody that hits this area by making it kinematic, then after stickTime seconds
 * either lets it move again or ends the game. A hit counts only if its contact point lies on the
 * allowed side of the area's local Y axis. Only the first accepted hit per round is held.
 * StageManager.nextAction clears the state through InitSticky, so the area can catch again next
 * round.
 */
using UnityEngine;

public class StickyArea : MonoBehaviour
{
    public enum Direction
    {
        Both,
        Up,
        Down
    }

    public Direction stickyDirection;
    public float stickTime = 3f;
    public GameObject particlePrefab;
    public bool isGameOver;

    private bool isSticky;
    /// <summary>
    /// Set on the first accepted hit and cleared only by InitSticky, so one area holds at most one
    /// body per round.
    /// </summary>
    private bool isOnce;
    private Rigidbody target;
    private float elapsedTime;
    private new Collider collider;

    private void Awake()
    {
        StageManager.nextAction += InitSticky;
    }

    private void OnDestroy()
    {
        StageManager.nextAction -= InitSticky;
    }

    private void InitSticky()
    {
        isOnce = false;
        isSticky = false;
        target = null;
        elapsedTime = 0f;
    }

    private void Start ()
    {
        collider = GetComponent<Collider> ();
    }
	
	private void Update ()
    {
        if (isSticky)
        {
            elapsedTime += Time.deltaTime;
            // Release happens in the first frame in which elapsedTime reaches stickTime. With
            // stickTime 3 at 60 frames per second, that is after about 180 frames.
            if (elapsedTime >= stickTime && target != null)
            {
                if (!isGameOver)
                {
                    target.isKinematic = false;
                }
                else
                {
                    GameOver();
                }
                elapsedTime = 0;
                target = null;
                isSticky = false;
            }
        }
    }

    public bool Sticky(Rigidbody rigidBody, Vector3 point)
    {
        // The target is stored only when the hit sticks, so a later hit never replaces the held body.
        bool isStickable = false;
        if (rigidBody != null)
        {
            if (stickyDirection == Direction.Both)
            {
                isStickable = true;
            }
            else if (stickyDirection == Direction.Up)
            {
                // The contact point is converted to local space, so Up accepts points at or above
                // the area's pivot along its own Y axis, whatever its rotation. A local y of
                // exactly 0 passes both Up and Down.
                Vector3 pos = transform.InverseTransformPoint (point);
                if (pos.y >= 0f)
                {
                    isStickable = true;
                }
            }
            else if (stickyDirection == Direction.Down)
            {
                Vector3 pos = transform.InverseTransformPoint (point);
                if (pos.y <= 0f)
                {
                    isStickable = true;
                }
            }
        }

        if (isStickable && !isOnce)
        {
            if (particlePrefab != null)
            {
                Instantiate (particlePrefab, point, transform.rotation);
            }
            target = rigidBody;
            target.isKinematic = true;
            isSticky = true;
            isOnce = true;
        }
        // Returns whether the hit was on an allowed side, even when the body was not held because
        // a hit was already taken this round.
        return isStickable;
    }

    private void GameOver()
    {
        // Skips the call when the stage is already over, so several areas timing out do not end
        // the game twice.
        if (StageManager.Instance != null && !StageManager.Instance.isGameOver)
        {
            StageManager.Instance.GameOver();
        }
    }
}
