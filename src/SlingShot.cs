using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The single-player shooter. Pressing and dragging aims, releasing shoots: the ball flies against
/// the drag, like a slingshot, with a speed that grows with the drag length. The release plays the
/// character's shot clip (ShotAnimation.PlayAnimation); its hit moment calls ShotAnimation.Shot,
/// which calls ShootBall.
/// </summary>
public class SlingShot : MonoBehaviour
{
    public Rigidbody ball;
    public ShotAnimation shotAnimation;
    public ShotUI shotUI;

    /// <summary>
    /// Speed per world unit dragged; the drag is capped at m_maxDrag, and one shorter than
    /// m_minDrag is cancelled.
    /// </summary>
    public float m_power = 5f;
    public float m_maxDrag = 4f;
    public float m_minDrag = 0.3f;
    /// <summary>
    /// Time from the start of the shot clip to the stick meeting the ball (the clip's event in the
    /// editor).
    /// </summary>
    public float m_hitDelay = 0.2f;

    /// <summary>
    /// Raised when the shooter is set for the next shot.
    /// </summary>
    public Action InitCallback;
    /// <summary>
    /// Raised when the ball leaves.
    /// </summary>
    public Action ShootCallback;

    Vector3 m_ballPosition;
    Vector3 m_dragStart;
    Vector3 m_velocity;
    bool m_isReady;
    bool m_isDrag;

    void Awake()
    {
        m_ballPosition = ball.transform.localPosition;
        // Collisions are reported to the ball's own object, so a helper there passes them on.
        ball.gameObject.AddComponent<BallContact>();
    }

    void Update()
    {
        if (!m_isReady || StageManager.Instance == null || StageManager.Instance.m_isPause)
        {
            m_isDrag = false;
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            m_isDrag = true;
            m_dragStart = GetConvertPosition(Input.mousePosition);
            shotUI.BeginEffect(m_dragStart);
        }

        if (m_isDrag && Input.GetMouseButtonUp(0))
        {
            m_isDrag = false;
            Vector3 end = GetConvertPosition(Input.mousePosition);
            Vector3 drag = m_dragStart - end;
            drag.z = 0f;

            if (drag.magnitude < m_minDrag)
            {
                shotUI.CancelEffect(end);
                return;
            }

            if (drag.magnitude > m_maxDrag)
                drag = drag.normalized * m_maxDrag;
            m_velocity = drag * m_power;
            m_isReady = false;
            shotUI.EndEffect(end);

            StartCoroutine(Swing(m_velocity.x < 0f));
        }
    }

    IEnumerator Swing(bool isLeft)
    {
        shotAnimation.PlayAnimation(isLeft);
        yield return new WaitForSeconds(m_hitDelay);
        shotAnimation.Shot();
    }

    /// <summary>
    /// Puts the ball back at rest and takes the next drag.
    /// </summary>
    public void SetReady()
    {
        StopAllCoroutines();
        ball.gameObject.SetActive(true);
        ball.transform.localPosition = m_ballPosition;
        ball.velocity = Vector3.zero;
        ball.isKinematic = true;
        // A hole turns the ball's collider off when it scores.
        ball.GetComponent<Collider>().enabled = true;
        m_isDrag = false;
        m_isReady = true;

        if (InitCallback != null)
            InitCallback();
    }

    /// <summary>
    /// Stops taking drags (result, game over).
    /// </summary>
    public void SetStop()
    {
        StopAllCoroutines();
        m_isReady = false;
        m_isDrag = false;
    }

    /// <summary>
    /// Launches the ball with the aimed velocity. No physics is solved here: the velocity is set and
    /// the host reports what the ball hits.
    /// </summary>
    public void ShootBall()
    {
        ball.isKinematic = false;
        ball.velocity = m_velocity;

        if (ShootCallback != null)
            ShootCallback();
    }

    // The stage camera is orthographic: the touch on the z = 0 plane.
    Vector3 GetConvertPosition(Vector3 position)
    {
        Vector3 world = Camera.main.ScreenToWorldPoint(position);
        world.z = 0f;
        return world;
    }

    /// <summary>
    /// Put on the ball by SlingShot: a sticky area the ball runs into holds it
    /// (StickyArea.Sticky, at the first contact point).
    /// </summary>
    public class BallContact : MonoBehaviour
    {
        void OnCollisionEnter(Collision c)
        {
            StickyArea area = c.gameObject.GetComponent<StickyArea>();
            if (area != null)
            {
                Vector3 point = c.contacts.Length > 0 ? c.contacts[0].point : transform.position;
                area.Sticky(GetComponent<Rigidbody>(), point);
            }
        }
    }
}
