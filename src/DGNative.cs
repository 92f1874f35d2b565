using UnityEngine;

/// <summary>
/// The bridge to the device: its country, installed apps, screen capture and the share sheet.
/// </summary>
public class DGNative : DGSingleton<DGNative>
{
	/// <summary>
	/// The device locale's country code, e.g. "US" or "KR".
	/// </summary>
	public string UserLocaleCountryCode
	{
		get { return Stubs.ServiceSettings.countryCode; }
	}

	/// <summary>
	/// Whether the Facebook app is on the device; false where there is no such app.
	/// </summary>
	public static bool IsFacebookAppInstalled()
	{
		return Stubs.ServiceSettings.facebookInstalled;
	}

	/// <summary>
	/// Renders the camera into a width x height texture. Nothing is drawn here, so it is blank.
	/// </summary>
	public Texture2D Capture(Camera camera, int width, int height)
	{
		return new Texture2D(width, height);
	}

	/// <summary>
	/// Hands the text and image to the platform's share sheet; here the share is logged.
	/// </summary>
	public void ShareImageNative(string text, Texture2D image)
	{
		Debug.Log(string.Format("Share: \"{0}\" with image {1}x{2}", text, image.width, image.height));
	}
}
