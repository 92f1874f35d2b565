/*
 * Top-bar panel reached through a lazily found singleton, holding the wind indicator objects in
 * m_wind.
 */
using UnityEngine;

using UnityEngine.UI;

public class MultiTopPanel : MonoBehaviour {
	static MultiTopPanel _instance;

	public GameObject[] m_wind;

	public static MultiTopPanel Instance {
		get {
			if(!_instance){
				_instance = FindObjectOfType(typeof(MultiTopPanel)) as MultiTopPanel;
			}
			return _instance;
		}
	}
}
