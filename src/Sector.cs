using UnityEngine;

/// <summary>
/// One sector of the daily wheel and its rewards.
/// </summary>
public class Sector : MonoBehaviour
{
    public int m_GoldCount;
    public int m_CubeCount;
    public int m_BallCount;
}
