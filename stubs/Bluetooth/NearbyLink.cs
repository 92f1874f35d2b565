// Stand-in for the nearby device link (Bluetooth / Nearby Connections) that the game's BluetoothNetworkHelper and NearByPlay use: one peer, driven by the host/tests.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi.Nearby;
using Stubs;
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

		public static readonly List<SentMessage> sent = new List<SentMessage>();

		public static bool isStarted { get; private set; }
		public static bool isHost { get; private set; }
		public static EndpointDetails peer { get; private set; }

		public static bool isConnected
		{
			get { return peer.EndpointId != null; }
		}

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
			string endpointId = peer.EndpointId;
			isStarted = false;
			peer = default(EndpointDetails);
			if (endpointId != null && Disconnected != null)
			{
				Disconnected(endpointId);
			}
		}

		public static void Send(bool reliable, byte[] data)
		{
			if (isConnected)
			{
				sent.Add(new SentMessage(data));
			}
		}

		/// <summary>Host/test: a peer connects; nothing happens unless hosting or joining.</summary>
		public static void PeerConnects()
		{
			if (!isStarted || isConnected)
			{
				return;
			}
			peer = new EndpointDetails("peer");
			if (Connected != null)
			{
				Connected(peer.EndpointId);
			}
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
