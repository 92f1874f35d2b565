using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays an Animator state and calls back when it ends. A state's length is listed here
/// (m_stateNames / m_stateLengths, in seconds at speed 1), otherwise m_defaultLength.
/// Playing another state drops the callback still waiting.
/// </summary>
public class AnimatorCallback : MonoBehaviour
{
    public Animator m_animator;
    public float m_defaultLength = 1f;
    public string[] m_stateNames;
    public float[] m_stateLengths;

    Coroutine m_routine;

    void Awake()
    {
        if (m_animator == null)
            m_animator = GetComponent<Animator>();
    }

    public void Play(string stateName, Action onFinished)
    {
        if (m_routine != null)
        {
            StopCoroutine(m_routine);
            m_routine = null;
        }

        if (m_animator != null)
            m_animator.Play(stateName);

        m_routine = StartCoroutine(WaitEnd(GetLength(stateName), onFinished));
    }

    float GetLength(string stateName)
    {
        float length = m_defaultLength;
        if (m_stateNames != null && m_stateLengths != null)
        {
            for (int i = 0; i < m_stateNames.Length && i < m_stateLengths.Length; i++)
            {
                if (m_stateNames[i] == stateName)
                    length = m_stateLengths[i];
            }
        }
        if (m_animator != null && m_animator.speed > 0f)
            length /= m_animator.speed;
        return length;
    }

    IEnumerator WaitEnd(float length, Action onFinished)
    {
        yield return new WaitForSeconds(length);
        // Cleared first, so the callback may start the next state.
        m_routine = null;
        if (onFinished != null)
            onFinished();
    }
}
