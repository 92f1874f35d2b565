// Stand-in for Unity's engine (UnityEngine.AnimatorStateInfo): which state an Animator is in.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly string m_Name;

        internal AnimatorStateInfo(string name) { m_Name = name; }

        public bool IsName(string name) { return m_Name == name; }
    }
}
