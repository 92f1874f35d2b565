using UnityEngine;

public static class TitleFeatures
{
    public static void Prefabs()
    {
    }

    // Called by MainScene.Build once TitleUI and its objects exist.
    public static void Build(Transform canvas, TitleUI title)
    {
    }
}
