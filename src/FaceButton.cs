/*
 * Fans a set of child transforms out and back: each touch on an object with children flips an open
 * flag and tweens every child over 0.3 seconds between a stacked and a spread layout, and
 * SetChildPos snaps them into the stacked one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class FaceButton : MonoBehaviour {

	public bool m_isMe;
	public List<Transform> m_children;
	private bool m_isOpen = false;

	public void SetChildPos()
	{
		if (m_children.Count > 0) {
			for (int i = 0; i < m_children.Count; i++) {
				m_children [i].localPosition = new Vector3 (11f, 2.5f + i, 0.58f * i);
			}
		}
	}

	public void OnTouchUp()
	{
		if (m_children.Count > 0) {
			m_isOpen = !m_isOpen;
			OnMoveFace (m_isOpen);
		}
	}

	public void OnMoveFace(bool isOpen)
	{
		if (isOpen) {
			for (int i = 0; i < m_children.Count; i++) {
				// Open spacing is 4.5 in y and 2.65 in z instead of 1 and 0.58, so child 2 moves
				// from (11, 4.5, 1.16) to (11, 11.5, 5.3).
				m_children [i].DOLocalMove (new Vector3 (11f, 2.5f + 4.5f*i, 2.65f * i), 0.3f);
			}
		} else {
			for (int i = 0; i < m_children.Count; i++) {
				m_children [i].DOLocalMove (new Vector3 (11f, 2.5f + i, 0.58f * i), 0.3f);
			}
		}
	}
}
