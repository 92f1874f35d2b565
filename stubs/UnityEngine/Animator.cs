// Stand-in for Unity's engine (UnityEngine.Animator): remembers the state played and the parameters set;
// there is no state machine, so triggers and bools do not change the state.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        string m_State = "";
        double m_start;
        Dictionary<string, object> m_Parameters = new Dictionary<string, object>();

        public float speed { get; set; } = 1f;

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_State = stateName;
            m_start = Time.s_time - normalizedTime * AnimatorStateInfo.Length;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float played = (float)(Time.s_time - m_start) * speed;
            return new AnimatorStateInfo(m_State, played / AnimatorStateInfo.Length);
        }

        public void SetTrigger(string name) { m_Parameters[name] = true; }
        public void ResetTrigger(string name) { m_Parameters.Remove(name); }
        public void SetBool(string name, bool value) { m_Parameters[name] = value; }
        public bool GetBool(string name) { object v; return m_Parameters.TryGetValue(name, out v) && (bool)v; }
        public void SetInteger(string name, int value) { m_Parameters[name] = value; }
        public int GetInteger(string name) { object v; return m_Parameters.TryGetValue(name, out v) ? (int)v : 0; }
        public void SetFloat(string name, float value) { m_Parameters[name] = value; }
        public float GetFloat(string name) { object v; return m_Parameters.TryGetValue(name, out v) ? (float)v : 0f; }
    }
}
