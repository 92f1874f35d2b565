using UnityEngine;

/// <summary>
/// The scenes the game loads by name and the prefabs it loads from Resources, as the player
/// registers them from the built game.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        MainScene.Prefabs();
        TitleFeatures.Prefabs();
        StageScene.Prefabs();
        MatchScenes.Prefabs();
        EngineHost.RegisterScene("Main", MainScene.Build);
        EngineHost.RegisterScene("Game", StageScene.Build);
        EngineHost.RegisterScene("MultiScene", MatchScenes.BuildMulti);
        EngineHost.RegisterScene("NearbyScene", MatchScenes.BuildNearby);
    }
}
