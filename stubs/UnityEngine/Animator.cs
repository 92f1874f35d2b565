// Stand-in for Unity's engine (UnityEngine.Animator): remembers the state played and the parameters set;
// there is no state machine, so triggers and bools do not change the state.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        string m_State = "";
        Dictionary<string, bool> m_Parameters = new Dictionary<string, bool>();

        public float speed { get; set; } = 1f;

        public void Play(string stateName) { m_State = stateName; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(m_State); }

        public void SetTrigger(string name) { m_Parameters[name] = true; }

        public void SetBool(string name, bool value) { m_Parameters[name] = value; }

        public bool GetBool(string name)
        {
            bool v;
            return m_Parameters.TryGetValue(name, out v) && v;
        }
    }
}
