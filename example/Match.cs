using System.Text;
using GooglePlayGames;
using LostPolygon.AndroidBluetoothMultiplayer;
using UnityEngine;

/// <summary>
/// The opponent's side of a match, as the host delivers it: into the Play Games room in
/// "MultiScene", over the nearby link in "NearbyScene".
/// </summary>
public static class Match
{
    public static void Deliver(string json)
    {
        byte[] data = Encoding.UTF8.GetBytes(json);
        if (EngineHost.activeScene == "NearbyScene")
        {
            NearbyLink.DeliverMessage(data);
        }
        else
        {
            PlayGamesPlatform.Instance.Room.DeliverMessage(data);
        }
    }

    // The opponent invites this device; an auto-accepted invitation is joined at once.
    public static void Invite(bool autoAccept)
    {
        PlayGamesPlatform.Instance.Room.DeliverInvitation("invitation", autoAccept);
        EngineHost.Frame();
    }

    // The nearby peer answers this device's host or search.
    public static void Join()
    {
        NearbyLink.PeerConnects();
        EngineHost.Frame();
    }

    public static void Leave()
    {
        if (EngineHost.activeScene == "NearbyScene")
        {
            NearbyLink.PeerDrops();
        }
        else
        {
            PlayGamesPlatform.Instance.Room.OpponentLeaves();
        }
    }
}
