/*
 * Deactivates the parent GameObject, hiding it together with this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialObject : MonoBehaviour {

	public void Destroy() {
		transform.parent.gameObject.SetActive(false);
	}
}
