using UnityEngine;

using LostPolygon.AndroidBluetoothMultiplayer;

/// <summary>
/// Behind NearByManager's Host, Find and Disconnect buttons: starts the nearby link as host or as
/// client and ends it. When a peer is linked the match setup starts (NearByManager.SetReady); when
/// the link drops, from either side, the NearByListener hears of it as a disconnected endpoint.
/// </summary>
public class BluetoothNetworkHelper : MonoBehaviour {

	void OnEnable() {
		NearbyLink.Connected += OnConnected;
		NearbyLink.Disconnected += OnDisconnected;
	}

	void OnDisable() {
		NearbyLink.Connected -= OnConnected;
		NearbyLink.Disconnected -= OnDisconnected;
	}

	/// <summary>
	/// Hosts and waits for a peer to join.
	/// </summary>
	public void StartServer() {
		NearbyLink.StartHost();
	}

	/// <summary>
	/// Looks for a host and joins it.
	/// </summary>
	public void StartClient() {
		NearbyLink.StartClient();
	}

	/// <summary>
	/// This side's own leaving; the link's drop comes back through OnDisconnected.
	/// </summary>
	public void Disconnect() {
		NearbyLink.Disconnect();
	}

	void OnConnected(string endpointId) {
		if(NearByManager.Instance != null) {
			NearByManager.Instance.SetReady();
		}
	}

	void OnDisconnected(string endpointId) {
		if(NearByPlay.Instance != null) {
			NearByPlay.Instance.Listener.OnRemoteEndpointDisconnected(endpointId);
		}
	}
}
