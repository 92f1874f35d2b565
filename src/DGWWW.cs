using System;
using System.Collections;
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// HTTP helper: posts forms through WWW and calls back on the main loop.
/// </summary>
public class DGWWW : DGSingleton<DGWWW>
{
	/// <summary>
	/// Posts the form to url. onDone gets the finished WWW (its error is null on success), or null
	/// when no answer came within timeout seconds of real time.
	/// </summary>
	public void POST(string url, WWWForm form, Action<WWW> onDone, float timeout)
	{
		StartCoroutine(PostAsync(url, form, onDone, timeout));
	}

	private IEnumerator PostAsync(string url, WWWForm form, Action<WWW> onDone, float timeout)
	{
		WWW www = new WWW(url, form);
		// A network wait is measured in real time, whatever the frame time or time scale.
		Stopwatch watch = Stopwatch.StartNew();
		while (!www.isDone)
		{
			if (watch.Elapsed.TotalSeconds >= timeout)
			{
				// The request is dropped so it does not linger in the background.
				www.Dispose();
				onDone(null);
				yield break;
			}
			yield return null;
		}
		onDone(www);
	}
}
