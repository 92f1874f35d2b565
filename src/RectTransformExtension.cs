using UnityEngine;

/// <summary>
/// transform.rectTransform() for UI objects, whose Transform is a RectTransform.
/// </summary>
public static class RectTransformExtension
{
	public static RectTransform rectTransform(this Transform transform)
	{
		return transform.GetComponent<RectTransform>();
	}
}
