using System.Collections;
using UnityEngine;

/// <summary>
/// Stage camera: follows the ball in x and y when StageManager says so (the stage's
/// HoleManager.isFollowCamera), and zooms in on the last hole when a stage is cleared.
/// </summary>
public class GameCamera : MonoBehaviour
{
    public static GameCamera Instance;

    public Transform target;
    public bool isFollow;
    public float m_followSpeed = 5f;
    /// <summary>
    /// The clear zoom (the camera is orthographic): the size factor, and how long it takes.
    /// </summary>
    public float m_zoomSizeRate = 0.6f;
    public float m_zoomTime = 0.5f;

    Camera m_camera;
    Vector3 m_startPosition;
    float m_startSize;
    Vector3 m_offset;
    bool m_isZoom;

    void Awake()
    {
        Instance = this;
        m_camera = GetComponent<Camera>();
        m_startPosition = transform.position;
        m_startSize = m_camera.orthographicSize;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    void Start()
    {
        if (target != null)
            m_offset = transform.position - target.position;
    }

    void LateUpdate()
    {
        if (!isFollow || m_isZoom || target == null)
            return;

        Vector3 goal = target.position + m_offset;
        Vector3 pos = transform.position;
        float rate = Mathf.Clamp01(Time.deltaTime * m_followSpeed);
        pos.x = Mathf.Lerp(pos.x, goal.x, rate);
        pos.y = Mathf.Lerp(pos.y, goal.y, rate);
        transform.position = pos;
    }

    /// <summary>
    /// Back to the starting view (a new round in the infinite mode).
    /// </summary>
    public void ResetView()
    {
        StopAllCoroutines();
        m_isZoom = false;
        transform.position = m_startPosition;
        m_camera.orthographicSize = m_startSize;
    }

    public void ZoomInClearEffect(Vector2 pos)
    {
        StopAllCoroutines();
        StartCoroutine(Zoom(pos));
    }

    IEnumerator Zoom(Vector2 pos)
    {
        m_isZoom = true;
        Vector3 from = transform.position;
        Vector3 to = new Vector3(pos.x, pos.y, from.z);
        float fromSize = m_camera.orthographicSize;

        float time = 0f;
        while (time < m_zoomTime)
        {
            time += Time.deltaTime;
            float t = Mathf.Clamp01(time / m_zoomTime);
            transform.position = Vector3.Lerp(from, to, t);
            m_camera.orthographicSize = Mathf.Lerp(fromSize, fromSize * m_zoomSizeRate, t);
            yield return null;
        }
    }
}
