/*
 * A fish shown in place of the driller once the driller's ad has been watched. Start shows or
 * hides it from Static.s_isDrillerAdsWatched, and Driller.OnSetVisible sets it to the opposite of
 * the driller. Touching it only plays a small punch tween.
 */
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using UnityEngine;

public class DrillerFish : MonoBehaviour
{
    public static DrillerFish Instance;

    private void Awake()
    {
        if (!Instance)
        {
            Instance = this;
        }
    }

    void Start()
    {
        if (Static.s_isDrillerAdsWatched)
        {
            OnSetVisible(true);
        }
        else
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
            EasyTouch.On_TouchStart -= OnTouchStart;
        }
    }

    // 드릴러 피시 터치.
    public void OnTouchStart(Gesture g)
    {
        // The EasyTouch event is global, so touches on any other object are ignored.
        if (g.pickedObject != gameObject)
        {
            return;
        }

        transform.DOKill(true);
        transform.DOPunchPosition(new Vector3(0, 0.5f, 0), 0.2f);
    }

    // 드릴러 피시 오브젝트 숨기기.
    public void OnSetVisible(bool isVisible)
    {
        gameObject.SetActive(isVisible);
    }
}
