/*
 * A touchable driller object. While taps remain in Static.s_drillerClickCount, each touch on it
 * spawns a coin particle, plays a punch tween, adds one gold, saves, refreshes the gold text and
 * uses up one tap. When the count reaches zero, an ad popup opens. Watching the ad hides the
 * driller and its UI for good and shows DrillerFish instead. The touch handler is subscribed to
 * EasyTouch's global touch-start event only while the object is enabled.
 */
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using UnityEngine;

public class Driller : MonoBehaviour
{
    public static Driller Instance;

    public GameObject m_coinParticle;
    public Transform m_coinParent;
    public GameObject m_adsPopup;
    public GameObject m_goldBox;

    /* UI */
    public GameObject[] m_objects;

    private void Awake()
    {
        // Only the first instance registers; any later one keeps running, but Instance points at
        // the first.
        if (!Instance)
        {
            Instance = this;
        }
    }

    void Start()
    {
        // 광고를 이미 시청한 경우 숨기기.
        if (Static.s_isDrillerAdsWatched)
        {
            OnSetVisible(false);
        }
    }

    private void OnEnable()
    {
        OnEnableTouch(true);
    }

    private void OnDisable()
    {
        OnEnableTouch(false);
    }

    private void OnDestroy()
    {
        OnEnableTouch(false);
    }

    private void OnEnableTouch(bool isEnable)
    {
        if (isEnable)
        {
            EasyTouch.On_TouchStart += OnTouchStart;
        }
        else
        {
            // Unsubscribing on disable and destroy stops the static EasyTouch event from calling a
            // hidden or destroyed driller.
            EasyTouch.On_TouchStart -= OnTouchStart;
        }
    }

    // 드릴러 터치.
    public void OnTouchStart(Gesture g)
    {
        // EasyTouch raises this for every touch, so only touches that picked this object count.
        if (g.pickedObject != gameObject)
        {
            return;
        }

        if (Static.s_drillerClickCount > 0)
        {
            // Particle
            transform.DOKill(true);

            var particle = Instantiate(m_coinParticle);
            particle.transform.SetParent(m_coinParent);
            particle.transform.localScale = Vector3.one;
            particle.transform.localPosition = new Vector3(0, 0, 0);

            transform.DOPunchPosition(new Vector3(0, 1f, 0), 0.2f);
            
            Static.s_goldCount++;
            Static.SaveUserData();
            TitleUI.Instance.SetGoldText();


            // 터치 횟수 감소.
            Static.s_drillerClickCount--;

            // 광고 띄우기.
            if (Static.s_drillerClickCount <= 0)
            {
                Static.s_drillerClickCount = 0;

                if (m_adsPopup)
                {
                    m_adsPopup.SetActive(true);
                }
            }
        }
    }

    // The ad popup's button: a watched ad retires the driller for good and shows the fish.
    public void OnShowAds()
    {
        DGSingleton<AdMobScript>.Instance.ShowRewardVideo(() =>
        {
            Static.s_isDrillerAdsWatched = true;
            Static.SaveUserData();
            m_adsPopup.SetActive(false);
            OnSetVisible(false);
        },
        () =>
        {
            TitleUI.Instance.m_popupAdEmpty.SetActive(true);
        });
    }

    // 드릴러 오브젝트 숨기기.
    public void OnSetVisible(bool isVisible)
    {
        // ui 숨기기.
        for (int i = 0; i < m_objects.Length; i++)
        {
            // The listed UI objects follow the driller's visibility, and DrillerFish is then set
            // to the opposite state.
            m_objects[i].SetActive(isVisible);
        }

        // 현재 오브젝트 숨기기.
        gameObject.SetActive(isVisible);

        // 드릴러 피시 상태 갱신.
        DrillerFish.Instance.OnSetVisible(!isVisible);
    }

    // 재화 상자 UI 보이기 유무.
    public void OnSetVisibleGoldBox(bool isVisible)
    {
        m_goldBox.SetActive(isVisible);
    }
}
