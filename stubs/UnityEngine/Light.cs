// Stand-in for Unity's engine (UnityEngine.Light): light settings, kept as values.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public LightShadows shadows { get; set; } = LightShadows.None;
    }
}
