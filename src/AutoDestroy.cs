/*
 * Destroys its own GameObject once, after a random delay between minTime and maxTime seconds
 * picked in Start.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour {

    public float minTime;
    public float maxTime = 1f;

	private float destroyTime;

	// Use this for initialization
	void Start() {
        
		destroyTime = UnityEngine.Random.Range(minTime, maxTime);

		Invoke("DestroySelf", destroyTime);
	}
	
	private void DestroySelf () {
		DestroyImmediate (this.gameObject);
	}
}
