using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace GardatorGames
{
    /// <summary>
    /// Lives (Static.s_lifeCount) come back one every m_refillSeconds up to m_maxLives, also while
    /// the game is closed: the time the next life is due is kept in PlayerPrefs under "LifeTime"
    /// (Unix seconds, 0 while full).
    /// </summary>
    public class LifeTimer : MonoBehaviour
    {
        public static LifeTimer Instance;

        public int m_maxLives = 5;
        public int m_refillSeconds = 1200;
        public Text m_textLives;
        /// <summary>
        /// Time to the next life as m:ss; empty while full.
        /// </summary>
        public Text m_textTimer;

        const string KEY = "LifeTime";

        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        void Update()
        {
            long now = Static.NowTime();
            long due = Refill(now);

            m_textLives.text = Static.s_lifeCount.ToString();
            long left = due > now ? due - now : 0;
            m_textTimer.text = due == 0 ? string.Empty : string.Format("{0}:{1:00}", left / 60, left % 60);
        }

        /// <summary>
        /// Adds the lives due by now and returns when the next one is due (0 when full).
        /// </summary>
        long Refill(long now)
        {
            long due = GetDueTime();
            if (Static.s_lifeCount >= m_maxLives)
            {
                if (due != 0)
                {
                    SetDueTime(0);
                }
                return 0;
            }

            // The first missing life starts the clock.
            if (due == 0)
            {
                due = now + m_refillSeconds;
                SetDueTime(due);
            }
            if (now < due)
            {
                return due;
            }

            // e.g. 20 minutes a life, due 45 minutes ago: 1 + 45 / 20 = 3 lives.
            int gained = 1 + (int)((now - due) / m_refillSeconds);
            Static.s_lifeCount = Mathf.Min(m_maxLives, Static.s_lifeCount + gained);
            due = Static.s_lifeCount >= m_maxLives ? 0 : due + (long)gained * m_refillSeconds;
            SetDueTime(due);
            Static.SaveUserData();
            return due;
        }

        /// <summary>
        /// Fills every life at once (a rewarded ad or gold), then calls onDone.
        /// </summary>
        public void OnFullLives(Action onDone)
        {
            Static.s_lifeCount = m_maxLives;
            SetDueTime(0);
            Static.SaveUserData();
            if (onDone != null)
            {
                onDone();
            }
        }

        static long GetDueTime()
        {
            long due;
            long.TryParse(PlayerPrefs.GetString(KEY, "0"), NumberStyles.Integer, CultureInfo.InvariantCulture, out due);
            return due;
        }

        static void SetDueTime(long due)
        {
            PlayerPrefs.SetString(KEY, due.ToString(CultureInfo.InvariantCulture));
            PlayerPrefs.Save();
        }
    }
}
