using UnityEngine;

/// <summary>
/// The nearby request and reject popups (NearByManager.m_popRequest, m_popReject). They are shown and
/// hidden through their GameObject; the message is part of the popup itself.
/// </summary>
public class PopNearbyMessage : MonoBehaviour
{
}
