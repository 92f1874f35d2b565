using UnityEngine;
using DG.Tweening;

public class Tweener : MonoBehaviour {
    // Use this for initialization
    public void Start() {
        // OnEnable has already started the spin once; it is killed so only one loop turns it.
        transform.DOKill();
        // Turns -360 degrees about Y every 4 seconds, relative and linear, looping forever (-1)
        // for a steady spin.
        transform.DORotate(new Vector3(0, -360, 0), 4, RotateMode.Fast)
                .SetRelative(true)
                .SetEase(Ease.Linear)
                .SetLoops(-1);
    }

	public void OnEnable () {
        transform.DORotate(new Vector3(0, -360, 0), 4, RotateMode.Fast)
                .SetRelative(true)
                .SetEase(Ease.Linear)
                .SetLoops(-1);
    }

	/// <summary>
	/// Stops the loop so the next OnEnable starts from a clean transform.
	/// </summary>
	public void OnDisable () {
		transform.DOKill();
	}

	public void OnDestroy () {
		transform.DOKill();
	}
}
