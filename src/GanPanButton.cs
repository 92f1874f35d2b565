/*
 * Opens the m_ganpanParent panel when an EasyTouch touch starts on this object, keeping the touch
 * subscription only while the component is enabled.
 */
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class GanPanButton : MonoBehaviour {

	public GameObject m_ganpanParent;

	void OnEnable()
	{
		OnEnableTouch (true);
	}
	void OnDisable()
	{
		OnEnableTouch (false);
	}
	void OnDestroy()
	{
		OnEnableTouch (false);
	}

	private void OnEnableTouch(bool isEnable)
	{
		if (isEnable) {
			EasyTouch.On_TouchStart += OnTouchStart;
		} else {
			EasyTouch.On_TouchStart -= OnTouchStart;
		}
	}

	public void OnTouchStart(Gesture g)
	{
		// EasyTouch raises this event for every touch, so only touches that picked this object
		// open the panel.
		if (g.pickedObject != gameObject) {
			return;
		} else {
			m_ganpanParent.SetActive (true);
		}
	}
}
