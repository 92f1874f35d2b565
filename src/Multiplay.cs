/*
 * Thin front for the Google Play Games real-time multiplayer API. Room creation, invitations,
 * message sending and leaving are forwarded to PlayGamesPlatform.Instance.RealTime, and results go
 * to the caller's listener. The OnSend...MessageAll helpers build a JSON object with MessageType
 * and Value string fields, encode it as UTF-8 and send it reliably to every participant.
 * NearByListener.OnMessageReceived reads the same two fields.
 */
using UnityEngine;

using System;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

public class Multiplay : MonoBehaviour {
	static Multiplay _instance;
	
	/// <summary>
	/// Found lazily with FindObjectOfType and cached. Unity's bool test treats a destroyed instance
	/// as missing, and null comes back when none is in the scene.
	/// </summary>
	public static Multiplay Instance {
		get {
			if(!_instance){
				_instance = FindObjectOfType(typeof(Multiplay)) as Multiplay;
			}
			return _instance;
		}
	}

	/// <summary>
	/// The arguments pass through unchanged; results reach the listener, not this method.
	/// </summary>
	public void OnCreateRandomGame (uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener) {
		PlayGamesPlatform.Instance.RealTime.CreateQuickGame(minOpponents, maxOpponents, variant, listener);
	}

	public void OnCreateInviteGame (uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener) {
		PlayGamesPlatform.Instance.RealTime.CreateWithInvitationScreen(minOpponents, maxOpponents, variant, listener);
	}

	public void OnAcceptFromInbox (RealTimeMultiplayerListener listener) {
		PlayGamesPlatform.Instance.RealTime.AcceptFromInbox(listener);
	}

	public void OnAcceptInvitation (string invitationId, RealTimeMultiplayerListener listener) {
		PlayGamesPlatform.Instance.RealTime.AcceptInvitation (invitationId, listener);
	}

	/// <summary>
	/// reliable selects the delivery mode; the OnSend helpers below always pass true.
	/// </summary>
	public void OnSendMessage(bool reliable, string participantId, byte[] data) {
		PlayGamesPlatform.Instance.RealTime.SendMessage (reliable, participantId, data);
	}

	public void OnSendMessageToAll(bool reliable, byte[] data) {
		PlayGamesPlatform.Instance.RealTime.SendMessageToAll (reliable, data);
	}

	/// <summary>
	/// Builds the payload {"MessageType":"GAMEOVER","Value":"win"}; the lose variant differs only
	/// in Value.
	/// </summary>
	public void OnSendWinMessageAll () {
		JSONObject jsonData = new JSONObject (JSONObject.Type.OBJECT);
		jsonData.AddField ("MessageType", "GAMEOVER");
		jsonData.AddField ("Value", "win");

		// Print(false) produces the compact form, without line breaks or indentation.
		OnSendMessageToAll (true, System.Text.Encoding.UTF8.GetBytes (jsonData.Print(false)));
	}

	public void OnSendLoseMessageAll () {
		JSONObject jsonData = new JSONObject (JSONObject.Type.OBJECT);
		jsonData.AddField ("MessageType", "GAMEOVER");
		jsonData.AddField ("Value", "lose");

		OnSendMessageToAll (true, System.Text.Encoding.UTF8.GetBytes (jsonData.Print(false)));
	}

	/// <summary>
	/// REMATCH carries YES here and NO in OnSendNORematchMessageAll.
	/// </summary>
	public void OnSendRematchMessageAll () {
		JSONObject jsonData = new JSONObject (JSONObject.Type.OBJECT);
		jsonData.AddField ("MessageType", "REMATCH");
		jsonData.AddField ("Value", "YES");

		OnSendMessageToAll (true, System.Text.Encoding.UTF8.GetBytes (jsonData.Print(false)));
	}

	public void OnSendNORematchMessageAll () {
		JSONObject jsonData = new JSONObject (JSONObject.Type.OBJECT);
		jsonData.AddField ("MessageType", "REMATCH");
		jsonData.AddField ("Value", "NO");
		
		OnSendMessageToAll (true, System.Text.Encoding.UTF8.GetBytes (jsonData.Print(false)));
	}

	public void OnSendReadyMessageAll () {
		JSONObject jsonData = new JSONObject (JSONObject.Type.OBJECT);
		jsonData.AddField ("MessageType", "READY");
		jsonData.AddField ("Value", "YES");
		
		OnSendMessageToAll (true, System.Text.Encoding.UTF8.GetBytes (jsonData.Print(false)));
	}

	public void OnSendConnectedMessageAll () {
		JSONObject jsonData = new JSONObject (JSONObject.Type.OBJECT);
		jsonData.AddField ("MessageType", "CONNECTED");
		jsonData.AddField ("Value", "YES");
		
		OnSendMessageToAll (true, System.Text.Encoding.UTF8.GetBytes (jsonData.Print(false)));
	}

	public void OnSendEmoticonMessageAll(int index){
		JSONObject jsonData = new JSONObject (JSONObject.Type.OBJECT);
		jsonData.AddField ("MessageType", "EMOTICON");
		// The index travels as text, so index 2 is sent as "2".
		jsonData.AddField ("Value", index.ToString());

		OnSendMessageToAll (true, System.Text.Encoding.UTF8.GetBytes (jsonData.Print(false)));
	}
	/// <summary>
	/// OnForceLeaveRoom makes the same LeaveRoom call.
	/// </summary>
	public void OnLeaveRoom ()
	{
		PlayGamesPlatform.Instance.RealTime.LeaveRoom ();
	}

	public void OnForceLeaveRoom()
	{
		PlayGamesPlatform.Instance.RealTime.LeaveRoom ();
	}
}
