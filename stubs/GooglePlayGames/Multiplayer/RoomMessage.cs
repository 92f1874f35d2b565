// Stand-in for Google Play Games rooms: one message the game sent, as RealTimeRoom records it.
using System.Text;

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class RoomMessage
	{
		public RoomMessage(string senderId, string receiverId, bool reliable, byte[] data)
		{
			this.senderId = senderId;
			this.receiverId = receiverId;
			this.reliable = reliable;
			this.data = data;
		}

		public readonly string senderId;
		/// <summary>The participant addressed; null for SendMessageToAll.</summary>
		public readonly string receiverId;
		public readonly bool reliable;
		public readonly byte[] data;

		/// <summary>The bytes read as UTF-8 (the game sends JSON text).</summary>
		public string text
		{
			get { return Encoding.UTF8.GetString(data); }
		}
	}
}
