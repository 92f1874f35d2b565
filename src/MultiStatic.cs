/*
 * Static match record kept across scenes. Win and loss counts are saved to PlayerPrefs under
 * "MultiUserData" as compact JSON encoded in Base64, and read back the same way.
 */
using UnityEngine;
using System;

public class MultiStatic : MonoBehaviour {

	public static bool s_isFirstTurn = false;

	public static int s_winCount = 0;
	
	public static int s_loseCount = 0;
	
	public static bool s_isWaitingMessage = true;

	public static void SaveUserData() {
		Static.ChangeCulture();
		JSONObject json = new JSONObject (JSONObject.Type.OBJECT);
		json.AddField("WinCount", s_winCount);
		json.AddField("LoseCount", s_loseCount);
		string base64 = DGMisc.EncodeBase64(json.Print(false));

		UnityEngine.PlayerPrefs.SetString("MultiUserData", base64);

		UnityEngine.PlayerPrefs.Save();
	}

	public static void LoadUserData() {
		Static.ChangeCulture();
		string base64 = UnityEngine.PlayerPrefs.GetString("MultiUserData", string.Empty);
		
		// A missing key, or a field absent from the JSON, leaves that counter unchanged.
		if(base64 != string.Empty) {
			
			base64 = DGMisc.DecodeBase64(base64);
			
			JSONObject jOb = new JSONObject(base64);
			
			if(!jOb.IsNull) {
				
				if(jOb["WinCount"] != null && !jOb["WinCount"].IsNull) {
					// JSON numbers are parsed as floating point, so the cast drops any fraction.
					s_winCount = (int) jOb["WinCount"].n;
				}
				if(jOb["LoseCount"] != null && !jOb["LoseCount"].IsNull) {
					s_loseCount = (int) jOb["LoseCount"].n;
				}
			}
		}
	}
}
