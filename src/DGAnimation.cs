using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI animation helpers.
/// </summary>
public class DGAnimation : DGSingleton<DGAnimation>
{
	/// <summary>
	/// The running count of each label; a new count on the same label replaces it.
	/// </summary>
	private Dictionary<Text, Coroutine> m_counting = new Dictionary<Text, Coroutine>();

	/// <summary>
	/// Counts the label from one number to another over the duration, written in the format
	/// (e.g. "N0"). The label ends on exactly to.
	/// </summary>
	public void AnimateNumberUGUI(Text label, int from, int to, float duration, string format)
	{
		Coroutine running;
		if (m_counting.TryGetValue(label, out running))
		{
			StopCoroutine(running);
		}
		m_counting[label] = StartCoroutine(CountAsync(label, from, to, duration, format));
	}

	private IEnumerator CountAsync(Text label, int from, int to, float duration, string format)
	{
		float time = 0f;
		while (time < duration)
		{
			if (label == null)
			{
				m_counting.Remove(label);
				yield break;
			}
			label.text = Mathf.RoundToInt(Mathf.Lerp(from, to, time / duration)).ToString(format);
			yield return null;
			time += Time.deltaTime;
		}
		if (label != null)
		{
			label.text = to.ToString(format);
		}
		m_counting.Remove(label);
	}
}
