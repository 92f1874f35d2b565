/*
 * Serializable containers set up in the inspector: StageUI groups the stage scene's UI references,
 * and StageInfo holds one stage's index, prefab name, wind and level settings.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class StageUI
{
    public BallCounter balls;
    public FailedUI failedUI;
    public ClearUI clearUI;
    public ContinueUI continueUI;
    public ContinueUI continueUI2;
    public GameObject replayButton;
    public GameObject tutorialParent;
    public InfiniteSwitch sceneSwitcher;
    public StageSwitch stageSceneSwitcher;
    public InfiniteSwitch infiniteToMain;
    public StageSwitch stageToMain;
    /// <summary>
    /// GolfHole counts this text up to the new gold total and punch-scales it.
    /// </summary>
    public Text goldText;
    public Text gainGoldText;
    public GameObject gainGoldBg;
    public Text roundInfoText;
    public GameObject roundInfoBg;
    public GameObject stageInfo;
    public Text stageInfoText;
    public Sprite[] flagImages;
    public Image[] stageFlags;
    public Transform[] holeMarks;
    /// <summary>
    /// HoleManager.SetShooter activates entry wind + 3, so the array covers winds from -3 upward.
    /// </summary>
    public GameObject[] windImages;

    public PopProfessional infinitePop;
    public PopProfessional pvpPop;
    public PopRate ratePop;
    public PopShop shopPop;
    public GameObject ademptyPop;
}

[System.Serializable]
public class StageInfo
{
    public int index;
    public string prefabName;
    public float wind;
    public StageLevel stageLevel;
    public WindLimit limitWind;
}
