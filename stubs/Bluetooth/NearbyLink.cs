// Stand-in for the nearby device link (Bluetooth / Nearby Connections) that the game's BluetoothNetworkHelper and NearByPlay use: one peer, driven by the host/tests.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi.Nearby;
using UnityEngine;

namespace LostPolygon.AndroidBluetoothMultiplayer
{
	/// <summary>
	/// The game starts hosting or joining; the host/test then makes the peer connect (PeerConnects),
	/// delivers its messages (DeliverMessage) and drops the link (PeerDrops). Events fire at once.
	/// What the game sends while connected is recorded in `sent`. A link that goes down, from either
	/// side, raises Disconnected. All state and listeners clear on EngineHost.onReset.
	/// </summary>
	public static class NearbyLink
	{
		/// <summary>The peer connected; the argument is its endpoint id.</summary>
		public static event Action<string> Connected;
		/// <summary>The link went down; the argument is the peer's endpoint id.</summary>
		public static event Action<string> Disconnected;
		public static event Action<byte[]> MessageReceived;

		public static readonly List<LinkMessage> sent = new List<LinkMessage>();

		public static bool isStarted { get; private set; }
		public static bool isHost { get; private set; }
		public static bool isConnected { get; private set; }
		public static EndpointDetails peer { get; private set; }

		static NearbyLink()
		{
			EngineHost.onReset += () =>
			{
				Connected = null;
				Disconnected = null;
				MessageReceived = null;
				Disconnect();
				sent.Clear();
			};
		}

		/// <summary>Waits for a peer to join this device.</summary>
		public static void StartHost()
		{
			isStarted = true;
			isHost = true;
		}

		/// <summary>Looks for a host to join.</summary>
		public static void StartClient()
		{
			isStarted = true;
			isHost = false;
		}

		public static void Disconnect()
		{
			bool wasConnected = isConnected;
			string endpointId = peer.EndpointId;
			isStarted = false;
			isConnected = false;
			peer = default(EndpointDetails);
			if (wasConnected && Disconnected != null)
			{
				Disconnected(endpointId);
			}
		}

		public static void Send(bool reliable, byte[] data)
		{
			if (isConnected)
			{
				sent.Add(new LinkMessage(reliable, (byte[])data.Clone()));
			}
		}

		/// <summary>Host/test: a peer connects; false (and nothing happens) unless hosting or joining.</summary>
		public static bool PeerConnects(string endpointId = "peer", string name = "Peer")
		{
			if (!isStarted || isConnected)
			{
				return false;
			}
			peer = new EndpointDetails(endpointId, name);
			isConnected = true;
			if (Connected != null)
			{
				Connected(endpointId);
			}
			return true;
		}

		/// <summary>Host/test: the peer's message arrives.</summary>
		public static void DeliverMessage(byte[] data)
		{
			if (!isConnected)
			{
				throw new InvalidOperationException("no peer connected");
			}
			if (MessageReceived != null)
			{
				MessageReceived(data);
			}
		}

		/// <summary>Host/test: the peer drops the link.</summary>
		public static void PeerDrops()
		{
			if (!isConnected)
			{
				throw new InvalidOperationException("no peer connected");
			}
			Disconnect();
		}
	}
}
