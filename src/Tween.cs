using UnityEngine;

/// <summary>
/// The game's own looping motion (not DOTween's Tween): the object goes from its start position to
/// start + offset and back, over m_duration seconds each way, for as long as it plays.
/// TweenAfterShot starts, pauses and resets it around a shot.
/// </summary>
public class Tween : MonoBehaviour
{
    public Vector3 m_moveOffset;
    public float m_duration = 1f;

    Vector3 m_startPosition;
    float m_time;
    bool m_isPlaying = true;

    void Awake()
    {
        m_startPosition = transform.localPosition;
    }

    void Update()
    {
        if (!m_isPlaying)
            return;

        m_time += Time.deltaTime;
        Apply();
    }

    public void TweenStart()
    {
        m_isPlaying = true;
    }

    /// <summary>
    /// Stops where it is; TweenStart goes on from there.
    /// </summary>
    public void TweenPause()
    {
        m_isPlaying = false;
    }

    /// <summary>
    /// Back to the start position; with isStop it stays there, otherwise it plays on from the start.
    /// </summary>
    public void TweenReset(bool isStop)
    {
        m_time = 0f;
        Apply();
        m_isPlaying = !isStop;
    }

    void Apply()
    {
        // Ping-pong: 0 to 1 in the first half of a 2 * m_duration cycle, back to 0 in the second.
        float t = 0f;
        if (m_duration > 0f)
        {
            float cycle = m_time / m_duration % 2f;
            t = cycle <= 1f ? cycle : 2f - cycle;
        }
        transform.localPosition = m_startPosition + m_moveOffset * t;
    }
}
