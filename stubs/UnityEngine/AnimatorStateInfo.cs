// Stand-in for Unity's engine (UnityEngine.AnimatorStateInfo): the Animator's current state (every state lasts 1s).
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal const float Length = 1f;

        readonly string m_Name;
        readonly float m_NormalizedTime;

        internal AnimatorStateInfo(string name, float normalizedTime)
        {
            m_Name = name;
            m_NormalizedTime = normalizedTime;
        }

        public bool IsName(string name) { return m_Name == name; }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return Length; } }
    }
}
