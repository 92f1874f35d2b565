/*
 * Button actions for a panel: closing hides the parent object, and following a link opens it,
 * paying 500 gold at most once a day for Facebook links.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(Button))]
public class GanPanObject : MonoBehaviour {

	public void Destroy()
	{
		transform.parent.gameObject.SetActive (false);
	}

	public void GoToUrl(string url)
	{
		if(url.Contains("facebook"))
		{
			System.DateTime time = Static.NowDate ();

			int timeInt = int.Parse (string.Format ("{0}{1:00}{2:00}", time.Year, time.Month, time.Day));
			int prefFaceInt = int.Parse (PlayerPrefs.GetString ("FacebookCoinTime", "0"));

			// The stamp is year, month and day digits, so a second visit on the same day opens the
			// page without paying; the same key decides the coin image in FacebookPage.
			if (timeInt > prefFaceInt) {

				Static.s_goldCount += 500;
				if (TitleUI.Instance) {
					TitleUI.Instance.SetGoldText ();
				}
				PlayerPrefs.SetString ("FacebookCoinTime", string.Format ("{0}{1:00}{2:00}", time.Year, time.Month, time.Day));
				Static.SaveUserData ();
			}
			if (DGNative.IsFacebookAppInstalled ())
			{
				Application.OpenURL ("fb://page/100000000000001");
			}
			else
			{
				Application.OpenURL (url);
			}
		} else {
			Application.OpenURL (url);
		}
		transform.parent.gameObject.SetActive (false);
	}
}
