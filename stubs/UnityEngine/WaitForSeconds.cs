// Stand-in for Unity's engine (UnityEngine.WaitForSeconds): a coroutine waits that much scaled frame time.
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
}
