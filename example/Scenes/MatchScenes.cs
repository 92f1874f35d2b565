using UnityEngine;

public static class MatchScenes
{
    public static void Prefabs()
    {
    }

    public static void BuildMulti()
    {
    }

    public static void BuildNearby()
    {
    }
}
