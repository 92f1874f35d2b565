/*
 * Keeps one shared instance, found in the scene or created on demand, and records the success and
 * error callbacks passed to OnShowRewardedVideo.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class VideoAds : MonoBehaviour {
	#region Singleton
	private static VideoAds _instance;
	public static VideoAds Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<VideoAds> ();
				if (!_instance) {
					var go = new GameObject (typeof(VideoAds).ToString ());
					_instance = go.AddComponent<VideoAds> ();
				}
			}
			return _instance;
		}
	}

	public virtual void Awake () {
		// A later copy's Awake leaves the first registered instance in place.
		if(_instance == null) {
			_instance = this;
		}
	}

	#endregion

	private Action m_success;
	private Action m_error;

	public void OnShowRewardedVideo (Action success, Action error) {
		m_success = success;
		m_error = error;
	}
}
