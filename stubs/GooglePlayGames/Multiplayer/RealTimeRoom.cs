// Stand-in for Google Play Games real-time rooms (PlayGamesPlatform.Instance.RealTime): one opponent, messages recorded and delivered by the host/tests.
using System;
using System.Collections.Generic;
using System.Linq;
using Stubs;
using UnityEngine;

namespace GooglePlayGames.BasicApi.Multiplayer
{
	/// <summary>
	/// A room forms with one opponent (OpponentId/OpponentName) for a signed-in player; the listener
	/// hears OnRoomConnected(true) on the next frame (EngineHost.onFrame), as a network answer would.
	/// Refused with OnRoomConnected(false) on the next frame: not signed in, already in a room,
	/// AcceptFromInbox with an empty inbox, AcceptInvitation with an unknown id. An accepted
	/// invitation moves the player from the room it is in to the inviter's. LeaveRoom ends in
	/// OnLeftRoom on the next frame. Messages the game sends while connected are recorded in `sent`;
	/// the host/test methods (DeliverMessage, DeliverInvitation, OpponentLeaves) call back at once.
	/// </summary>
	public class RealTimeRoom : IRealTimeMultiplayerClient
	{
		static readonly List<Action> s_pending = new List<Action>();

		const string OpponentId = "opponent";
		const string OpponentName = "Opponent";

		/// <summary>What the game sent, in order.</summary>
		public readonly List<SentMessage> sent = new List<SentMessage>();
		/// <summary>Invitations delivered and not yet accepted.</summary>
		public readonly List<Invitation> inbox = new List<Invitation>();

		RealTimeMultiplayerListener m_listener;
		Participant m_self;
		Participant m_opponent;
		int m_session;

		static RealTimeRoom()
		{
			EngineHost.onFrame += RunPending;
			EngineHost.onReset += () => s_pending.Clear();
		}

		static void RunPending()
		{
			Action[] due = s_pending.ToArray();
			s_pending.Clear();
			foreach (Action a in due)
			{
				a();
			}
		}

		public bool connected
		{
			get { return m_self != null; }
		}

		void Form(RealTimeMultiplayerListener listener)
		{
			if (m_listener != null || !PlayGamesPlatform.Instance.localUser.authenticated)
			{
				Refuse(listener);
				return;
			}
			m_listener = listener;
			int session = ++m_session;
			s_pending.Add(() =>
			{
				if (session != m_session)
				{
					return;
				}
				var me = PlayGamesPlatform.Instance.localUser;
				m_self = new Participant(me.id, me.userName);
				m_opponent = new Participant(OpponentId, OpponentName);
				listener.OnRoomConnected(true);
			});
		}

		void Refuse(RealTimeMultiplayerListener listener)
		{
			s_pending.Add(() => listener.OnRoomConnected(false));
		}

		public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
		{
			Form(listener);
		}

		public void CreateWithInvitationScreen(uint minOpponents, uint maxOppponents, uint variant, RealTimeMultiplayerListener listener)
		{
			Form(listener);
		}

		public void AcceptFromInbox(RealTimeMultiplayerListener listener)
		{
			if (inbox.Count == 0)
			{
				Refuse(listener);
				return;
			}
			inbox.RemoveAt(0);
			Form(listener);
		}

		public void AcceptInvitation(string invitationId, RealTimeMultiplayerListener listener)
		{
			Invitation invitation = inbox.FirstOrDefault(i => i.InvitationId == invitationId);
			if (invitation == null)
			{
				Refuse(listener);
				return;
			}
			inbox.Remove(invitation);
			// accepting moves this player from the room it is in to the inviter's
			m_listener = null;
			m_opponent = null;
			Form(listener);
		}

		public void SendMessageToAll(bool reliable, byte[] data)
		{
			if (connected)
			{
				sent.Add(new SentMessage(data));
			}
		}

		/// <summary>The room has one opponent, so this is SendMessageToAll.</summary>
		public void SendMessage(bool reliable, string participantId, byte[] data)
		{
			SendMessageToAll(reliable, data);
		}

		/// <summary>Self and the opponent (while there).</summary>
		public List<Participant> GetConnectedParticipants()
		{
			List<Participant> list = new List<Participant>();
			if (connected)
			{
				list.Add(m_self);
				if (m_opponent != null)
				{
					list.Add(m_opponent);
				}
			}
			return list;
		}

		public Participant GetSelf()
		{
			return m_self;
		}

		public void LeaveRoom()
		{
			RealTimeMultiplayerListener listener = m_listener;
			if (listener == null)
			{
				return;
			}
			m_listener = null;
			m_self = null;
			m_opponent = null;
			m_session++;
			s_pending.Add(() => listener.OnLeftRoom());
		}

		/// <summary>Host/test: the opponent's (reliable) message reaches the room's listener at once.</summary>
		public void DeliverMessage(byte[] data)
		{
			if (m_opponent == null)
			{
				throw new InvalidOperationException("no opponent in the room");
			}
			m_listener.OnRealTimeMessageReceived(true, m_opponent.ParticipantId, data);
		}

		/// <summary>
		/// Host/test: an invitation from the opponent arrives. It waits in the inbox and goes to the
		/// invitation delegate of the configuration given last (if any).
		/// </summary>
		public void DeliverInvitation(string invitationId, bool shouldAutoAccept)
		{
			Invitation invitation = new Invitation(invitationId);
			inbox.Add(invitation);
			InvitationReceivedDelegate received = PlayGamesPlatform.Configuration.InvitationDelegate;
			if (received != null)
			{
				received(invitation, shouldAutoAccept);
			}
		}

		/// <summary>Host/test: the opponent leaves the room: OnParticipantLeft, then OnPeersDisconnected.</summary>
		public void OpponentLeaves()
		{
			Participant opponent = m_opponent;
			if (opponent == null)
			{
				throw new InvalidOperationException("no opponent in the room");
			}
			m_opponent = null;
			// the first call may leave the room, which forgets the listener
			RealTimeMultiplayerListener listener = m_listener;
			listener.OnParticipantLeft(opponent);
			listener.OnPeersDisconnected(new string[] { opponent.ParticipantId });
		}
	}
}
