/*
 * Scene transition overlay. On Start it uncovers the new scene and then hides itself; HideScene
 * plays the reverse, covering the screen, and calls back once it is covered. Durations and eases
 * come from the component's fields.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class LoadScenePanel : MonoBehaviour 
{
    public static LoadScenePanel Instance;

	public RawImage m_golfBallImg;

    public Image m_sceneChangeImg;

    public Text m_loadingText;
	public Text m_loadingTextMask;

	public float m_textScaleInTime = 1.0f;
	public Ease m_textScaleInEaseType = Ease.InExpo;

	public float m_textScaleOutTime = 1.0f;
	public Ease m_textScaleOutEaseType = Ease.InExpo;

    public float m_ballFadeInTime = 1.0f;
    public Ease m_ballFadeInEaseType = Ease.InExpo;

    public float m_ballFadeOutTime = 1.0f;
    public Ease m_ballFadeOutEaseType = Ease.InExpo;

	public float m_bgScaleInTime = 1.5f;
	public Ease m_bgScaleInEaseType = Ease.InExpo;

	public float m_bgScaleOutTime = 1.5f;
	public Ease m_bgScaleOutEaseType = Ease.InExpo;

	/// <summary>
	/// Keeps the first instance; any later copy destroys its whole GameObject.
	/// </summary>
	void Awake()
	{
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
	}

    void Start()
    {
        this.transform.localScale = new Vector3(1, 1, 1);

        m_golfBallImg.DOFade(0, m_ballFadeOutTime).SetEase(m_ballFadeOutEaseType);

        m_loadingTextMask.transform.DOScale(new Vector3(0, 0, 0), m_textScaleOutTime).SetEase(m_textScaleOutEaseType);
        // The panel is deactivated only after the background has scaled up to 25, which is why
        // HideScene must activate it again.
        m_sceneChangeImg.transform.DOScale(new Vector3(25.0f, 25.0f, 1.0f), m_bgScaleOutTime).SetEase(m_bgScaleOutEaseType).OnComplete(() =>
            {
                gameObject.SetActive(false);   
            });
    }


    public void HideScene(Action done)
    {
        gameObject.SetActive(true);
        
        m_loadingTextMask.transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), m_textScaleInTime).SetEase(m_textScaleInEaseType);
        m_sceneChangeImg.transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), m_bgScaleInTime).SetEase(m_bgScaleInEaseType);

        // This second tween goes to the same scale and only serves to time the callback. done
        // fires about m_bgScaleInTime + 0.3 s after the call, which is 1.8 s with the defaults.
        m_sceneChangeImg.transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.3f).SetDelay(m_bgScaleInTime).OnComplete(() =>
            {
                done.Invoke();
            });

        m_golfBallImg.DOFade(1.0f, m_ballFadeInTime).SetEase(m_ballFadeInEaseType);

        
    }

}
