using UnityEngine;

public static class MainScene
{
    public static void Prefabs()
    {
    }

    public static void Build()
    {
    }
}
