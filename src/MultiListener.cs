using UnityEngine;
using System;
using System.Text;

using GooglePlayGames.BasicApi.Multiplayer;

/// <summary>
/// Hands the online room's events and messages to MultiManager, as NearByListener does for
/// NearByManager. Messages are UTF-8 JSON with "MessageType", "Value" and, for READY and OPPROFILE,
/// "OtherValue".
/// </summary>
public class MultiListener : RealTimeMultiplayerListener {

	public void OnRoomSetupProgress(float percent)
	{
	}

	public void OnRoomConnected(bool success)
	{
		MultiManager manager = MultiManager.Instance;
		if(manager != null) {
			manager.RoomConnected(success);
		}
	}

	/// <summary>
	/// The room outlives the scene, so a callback that comes after the multi scene is gone is dropped.
	/// </summary>
	public void OnLeftRoom()
	{
		MultiManager manager = MultiManager.Instance;
		if(manager != null) {
			manager.OnLeftRoom();
		}
	}

	public void OnParticipantLeft(Participant participant)
	{
		MultiManager manager = MultiManager.Instance;
		if(manager != null) {
			manager.ParticipantLeft();
		}
	}

	public void OnPeersConnected(string[] participantIds)
	{
	}

	/// <summary>
	/// A peer that leaves also raises OnParticipantLeft, which is where the leave is handled.
	/// </summary>
	public void OnPeersDisconnected(string[] participantIds)
	{
	}

	public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
	{
		MultiManager manager = MultiManager.Instance;
		if(manager == null) {
			return;
		}

		string str = Encoding.UTF8.GetString(data);

		JSONObject jOb = new JSONObject(str);

		string messageType = jOb["MessageType"].str;
		string value = jOb["Value"].str;

		if(messageType.CompareTo("CONNECTED") == 0) {
			manager.CONNECTED(value);
		}

		// PLAY passes the whole "Value" object, not its string.
		if(messageType.CompareTo("PLAY") == 0) {
			manager.PLAY(jOb["Value"]);
		}

		// "win" and "lose" are the receiver's result.
		if(messageType.CompareTo("GAMEOVER") == 0) {
			if(value.CompareTo("win") == 0) {
				manager.ShowGameOver(true);
			} else if(value.CompareTo("lose") == 0) {
				manager.ShowGameOver(false);
			}
		}

		if(messageType.CompareTo("REMATCH") == 0) {
			manager.REMATCH(value);
		}

		if(messageType.CompareTo("OPDAMAGED") == 0) {
			manager.OPDAMAGED(value);
		}

		if(messageType.CompareTo("READY") == 0) {
			manager.READY(jOb["OtherValue"], value);
		}

		if(messageType.CompareTo("EMOTICON") == 0) {
			manager.EMOTICON(value);
		}

		if(messageType.CompareTo("OPPROFILE") == 0) {
			manager.OPPROFILE(jOb["OtherValue"], value);
		}
	}
}
