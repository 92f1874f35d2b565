using UnityEngine;

public class ItemScript : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		Vector3 origin = transform.position;

		// Hides the item when its world y leaves -400..400.
		if (origin.y < -400 || origin.y > 400) {
			gameObject.SetActive (false);
		} else {
			gameObject.SetActive (true);
		}
	}
}
