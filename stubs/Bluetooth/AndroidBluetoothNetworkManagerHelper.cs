// Stand-in for Android Bluetooth Multiplayer (LostPolygon.AndroidBluetoothMultiplayer.AndroidBluetoothNetworkManagerHelper): the plugin's scene component; the link itself is NearbyLink.
using UnityEngine;

namespace LostPolygon.AndroidBluetoothMultiplayer
{
	public class AndroidBluetoothNetworkManagerHelper : MonoBehaviour
	{
	}
}
