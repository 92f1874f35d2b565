using UnityEngine;

public class ItemScript : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		Vector3 origin = transform.position;

		// Hides the item when its world y leaves -400..400.
		if (origin.y < -400 || origin.y > 400) {
			SetChildrenActive (false);
		} else {
			SetChildrenActive (true);
		}
	}

	// The children are switched, not the item itself, so Update keeps running and can show them
	// again when the item comes back inside the range.
	void SetChildrenActive (bool isActive) {
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild (i).gameObject.SetActive (isActive);
		}
	}
}
