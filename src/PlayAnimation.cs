/*
 * On Start, plays the Animator state named m_animationName unless the intro has already played.
 * Playing "IntroOFF" sets that flag, so every later instance does nothing.
 */
using UnityEngine;

public class PlayAnimation : MonoBehaviour {

	public string m_animationName;

    void Start()
    {
        if (Static.s_isPlayedIntro)
            return;

        if (m_animationName.CompareTo("IntroOFF") == 0)
        {
            Static.s_isPlayedIntro = true;
        }

        GetComponent<Animator>().enabled = true;
        GetComponent<Animator>().Play(m_animationName);
    }

}
