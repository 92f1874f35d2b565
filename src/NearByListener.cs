using UnityEngine;
using System;
using System.Text;

using UnityEngine.UI;

using GooglePlayGames.BasicApi.Nearby;

public class NearByListener: IMessageListener {

	/// <summary>
	/// Use this to receive messages.
	/// </summary>
	/// <param name="remoteEndpointId">Remote endpoint identifier.</param>
	/// <param name="data">Data.</param>
	/// <param name="isReliableMessage">If set to <c>true</c> is reliable message.</param>
	public void OnMessageReceived(string remoteEndpointId, byte[] data, bool isReliableMessage)
	{
		// Messages are UTF-8 JSON; a missing "MessageType" or "Value" key throws before dispatch.
		string str = System.Text.Encoding.UTF8.GetString(data);
		
		JSONObject jOb = new JSONObject(str);
		
		string messageType = jOb ["MessageType"].str;
		string Value = jOb ["Value"].str;

		if(messageType.CompareTo ("CONNECTED") == 0) {
			NearByManager.Instance.CONNECTED(Value);
		}

		// PLAY passes the whole "Value" object, not its string.
		if(messageType.CompareTo ("PLAY") == 0) {
			JSONObject jOb1 = jOb["Value"];

			NearByManager.Instance.PLAY(jOb1);
		}

		// Only this branch checks for a missing NearByManager; the others assume it exists.
		if(messageType.CompareTo ("GAMEOVER") == 0) {
			if(Value.CompareTo ("win") == 0){
				if(NearByManager.Instance != null){
					NearByManager.Instance.ShowGameOver(true);
				}
			}else if(Value.CompareTo ("lose") == 0){
				if(NearByManager.Instance != null){
					NearByManager.Instance.ShowGameOver(false);
				}
			}
		}

		if(messageType.CompareTo ("REMATCH") == 0) {
			NearByManager.Instance.REMATCH(Value);
		}

		if(messageType.CompareTo ("OPDAMAGED") == 0) {
			NearByManager.Instance.OPDAMAGED(Value);
		}
		// READY and OPPROFILE carry extra data in "OtherValue".
		if(messageType.CompareTo ("READY") == 0) {
			JSONObject jOb1 = jOb["OtherValue"];
			NearByManager.Instance.READY(jOb1, Value);
		}

		if(messageType.CompareTo ("OPPROFILE") == 0) {
			JSONObject jOb1 = jOb["OtherValue"];
			NearByManager.Instance.OPPROFILE(jOb1, Value);
		}
	}

	/// <summary>
	/// Called when a connected endpoint disconnects from this endpoint.
	/// </summary>
	/// <param name="remoteEndpointId">Remote endpoint identifier.</param>
	public void OnRemoteEndpointDisconnected(string remoteEndpointId)
	{
		NearByManager.Instance.ParticipantLeft();
	}
}
