using UnityEngine;

public static class StageScene
{
    public static void Prefabs()
    {
    }

    public static void Build()
    {
    }
}
