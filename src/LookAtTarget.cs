using UnityEngine;

/// <summary>
/// Script that makes the transform rotate to target the specified target position continuously.
/// </summary>

[AddComponentMenu("NGUI/Examples/Look At Target")]
public class LookAtTarget : MonoBehaviour
{
    public int level = 0;
    public Transform target;
    public float speed = 8f;

    Transform mTrans;

    void Start() { mTrans = transform; }

    void LateUpdate()
    {
        if (target != null)
        {
            Vector3 dir = target.position - mTrans.position;
            float mag = dir.magnitude;

            // Skips rotating when the target is nearly on top of us, where LookRotation has no
            // usable direction.
            if (mag > 0.001f)
            {
                Quaternion targetRot = Quaternion.LookRotation(dir);
                // Clamp keeps the slerp step at most 1, so large frame times snap instead of
                // overshooting.
                mTrans.rotation = Quaternion.Slerp(mTrans.rotation, targetRot, Mathf.Clamp01(speed * Time.deltaTime));
            }
        }
    }
}
