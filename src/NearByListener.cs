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
		string value = jOb ["Value"].str;

		if(messageType.CompareTo ("CONNECTED") == 0) {
			NearByManager.Instance.CONNECTED(value);
		}

		// PLAY passes the whole "Value" object, not its string.
		if(messageType.CompareTo ("PLAY") == 0) {
			NearByManager.Instance.PLAY(jOb["Value"]);
		}

		// Only this branch checks for a missing NearByManager; the others assume it exists.
		if(messageType.CompareTo ("GAMEOVER") == 0) {
			if(value.CompareTo ("win") == 0){
				if(NearByManager.Instance != null){
					NearByManager.Instance.ShowGameOver(true);
				}
			}else if(value.CompareTo ("lose") == 0){
				if(NearByManager.Instance != null){
					NearByManager.Instance.ShowGameOver(false);
				}
			}
		}

		if(messageType.CompareTo ("REMATCH") == 0) {
			NearByManager.Instance.REMATCH(value);
		}

		if(messageType.CompareTo ("OPDAMAGED") == 0) {
			NearByManager.Instance.OPDAMAGED(value);
		}
		// READY and OPPROFILE carry extra data in "OtherValue".
		if(messageType.CompareTo ("READY") == 0) {
			NearByManager.Instance.READY(jOb["OtherValue"], value);
		}

		if(messageType.CompareTo ("OPPROFILE") == 0) {
			NearByManager.Instance.OPPROFILE(jOb["OtherValue"], value);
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
