/*
 * Nearby discovery panel reached through a lazily found singleton, holding a list parent transform
 * and a NearByList object reference.
 */
using UnityEngine;

using UnityEngine.UI;

using GooglePlayGames.BasicApi.Nearby;

public class NearByDiscoveryPanel : MonoBehaviour {
	static NearByDiscoveryPanel _instance;
	
	public Transform m_listParent;
	public GameObject m_nearbyList;

	public static NearByDiscoveryPanel Instance {
		get {
			if(!_instance){
				_instance = FindObjectOfType(typeof(NearByDiscoveryPanel)) as NearByDiscoveryPanel;
			}
			return _instance;
		}
	}
}
