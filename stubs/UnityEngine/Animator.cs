// Stand-in for Unity's engine (UnityEngine.Animator): remembers the state played; there is no state machine.
namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;

        /// <summary>Host/test: the state last played.</summary>
        public string state { get; private set; } = "";

        public void Play(string stateName) { state = stateName; }
    }
}
