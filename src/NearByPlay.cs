using UnityEngine;

using System;
using System.Text;

using LostPolygon.AndroidBluetoothMultiplayer;

/// <summary>
/// The nearby match's transport, the counterpart of Multiplay: messages are the same UTF-8 JSON with
/// "MessageType" and "Value", sent over the nearby link. What arrives goes to a NearByListener, which
/// hands it to NearByManager.
/// </summary>
public class NearByPlay : MonoBehaviour {
	static NearByPlay _instance;

	NearByListener m_listener = new NearByListener();

	public static NearByPlay Instance {
		get {
			if(!_instance){
				_instance = FindObjectOfType(typeof(NearByPlay)) as NearByPlay;
			}
			return _instance;
		}
	}

	/// <summary>
	/// BluetoothNetworkHelper reports a dropped link through it.
	/// </summary>
	public NearByListener Listener {
		get { return m_listener; }
	}

	void OnEnable() {
		NearbyLink.MessageReceived += OnMessageReceived;
	}

	void OnDisable() {
		NearbyLink.MessageReceived -= OnMessageReceived;
	}

	void OnMessageReceived(byte[] data) {
		m_listener.OnMessageReceived(NearbyLink.peer.EndpointId, data, true);
	}

	public void OnSendMessageToAll(bool reliable, byte[] data) {
		NearbyLink.Send(reliable, data);
	}

	/// <summary>
	/// The "Value" is the receiver's result, as NearByListener reads it.
	/// </summary>
	public void OnSendWinMessageAll () {
		SendAll ("GAMEOVER", "win");
	}

	public void OnSendLoseMessageAll () {
		SendAll ("GAMEOVER", "lose");
	}

	public void OnSendRematchMessageAll () {
		SendAll ("REMATCH", "YES");
	}

	public void OnSendNORematchMessageAll () {
		SendAll ("REMATCH", "NO");
	}

	void SendAll (string messageType, string value) {
		JSONObject jsonData = new JSONObject (JSONObject.Type.OBJECT);
		jsonData.AddField ("MessageType", messageType);
		jsonData.AddField ("Value", value);

		OnSendMessageToAll (true, Encoding.UTF8.GetBytes (jsonData.Print(false)));
	}
}
