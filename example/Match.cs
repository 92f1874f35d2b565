using UnityEngine;

/// <summary>
/// The opponent's side of a match, as the host delivers it.
/// </summary>
public static class Match
{
    public static void Deliver(string json)
    {
    }

    public static void Leave()
    {
    }
}
