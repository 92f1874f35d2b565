// Stand-in for the peer at the other end of a Play Games room or the nearby link: one message the game sent, as those stand-ins record it.
using System.Text;

namespace Stubs
{
	public class SentMessage
	{
		public SentMessage(byte[] data)
		{
			text = Encoding.UTF8.GetString(data);
		}

		/// <summary>The bytes read as UTF-8 (the game sends JSON text).</summary>
		public readonly string text;
	}
}
