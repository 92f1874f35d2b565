// Stand-in for the nearby/Bluetooth link: one message the game sent, as NearbyLink records it.
using System.Text;

namespace LostPolygon.AndroidBluetoothMultiplayer
{
	public class LinkMessage
	{
		public LinkMessage(bool reliable, byte[] data)
		{
			this.reliable = reliable;
			this.data = data;
		}

		public readonly bool reliable;
		public readonly byte[] data;

		/// <summary>The bytes read as UTF-8 (the game sends JSON text).</summary>
		public string text
		{
			get { return Encoding.UTF8.GetString(data); }
		}
	}
}
