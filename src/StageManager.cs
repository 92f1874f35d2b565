using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs a stage: loads the selected stage (normal, hard or infinite) from its StageInfo, counts
/// shots, and ends in the clear dialog, the fail dialog or, in the infinite mode, the continue
/// dialog. In the infinite mode every hole is the next round on a new stage.
/// </summary>
public class StageManager : MonoBehaviour
{
    public static StageManager Instance;

    /// <summary>
    /// Raised before every next shot: hazards re-arm and the character returns to its pose.
    /// </summary>
    public static Action nextAction;
    /// <summary>
    /// Raised on a clear with the callback to run once the clear clip has ended.
    /// </summary>
    public static Action<Action> clearAction;
    /// <summary>
    /// Raised on game over.
    /// </summary>
    public static Action failAction;

    public StageUI ui;
    /// <summary>
    /// Stages by index: normal (GameManager.selectedStage), hard (selectedHellStage) and the pool
    /// the infinite rounds draw from. Each prefab is loaded from Resources/Prefab/Stage/prefabName
    /// and holds a HoleManager with its GolfHoles.
    /// </summary>
    public List<StageInfo> m_stageInfos;
    public List<StageInfo> m_hardStageInfos;
    public List<StageInfo> m_infiniteStageInfos;

    /// <summary>
    /// Carries the SlingShot; HoleManager puts it on the stage's shooter position.
    /// </summary>
    public GameObject shooter;
    public Stage3dUI m_stage3dUI;
    public GameObject m_parCoinObject;
    /// <summary>
    /// Row prefab (RankList) for the leaderboard of the continue dialog.
    /// </summary>
    public GameObject m_rankObject;

    public int hitMaxCount = 3;
    /// <summary>
    /// Seconds after a shot before it counts as a miss (longer while the ball is held).
    /// </summary>
    public float m_shotTime = 3f;
    /// <summary>
    /// Seconds between game over and its dialog, for the character's fail clip.
    /// </summary>
    public float m_dialogDelay = 1f;
    /// <summary>
    /// Price of the first continue; every further continue in the same play costs one more step.
    /// </summary>
    public int m_continueGold = 100;
    /// <summary>
    /// Infinite rounds per stage level: Easy stages first, then Normal, then Hard.
    /// </summary>
    public int m_infiniteRoundsPerLevel = 10;

    public bool m_isPause;
    public bool isInfinite;
    public bool isGameOver;
    public Skill usedSkill = Skill.None;

    /// <summary>
    /// Rounds cleared in the infinite mode; the round being played is InfiniteCount + 1.
    /// </summary>
    public int InfiniteCount
    {
        get { return m_infiniteCount; }
    }

    SlingShot m_slingShot;
    GameObject m_stage;
    HoleManager m_holeManager;
    Coroutine m_shotRoutine;
    int m_hitCount;
    int m_shotCount;
    int m_infiniteCount;
    int m_continueCount;
    int m_startGold;
    bool m_isStarted;
    bool m_isResult;

    void Awake()
    {
        Instance = this;

        m_slingShot = shooter.GetComponent<SlingShot>();
        m_slingShot.ShootCallback += OnShoot;

        if (GameManager.Instance != null)
        {
            isInfinite = GameManager.Instance.gameMode == 2;
            usedSkill = (Skill)GameManager.Instance.GetSkillIndex();
            GameManager.Instance.actionUseSkill += OnUseSkill;
        }

        // Gold earned in this play is measured from here.
        m_startGold = Static.s_goldCount;

        SetUI();
        // Loaded in Awake: the stage's own components look for StageManager and its shooter.
        LoadStage();
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
        if (m_slingShot != null)
        {
            m_slingShot.ShootCallback -= OnShoot;
        }
        if (GameManager.Instance != null)
        {
            GameManager.Instance.actionUseSkill -= OnUseSkill;
        }
    }

    void OnUseSkill()
    {
        usedSkill = (Skill)GameManager.Instance.GetSkillIndex();
    }

    void SetUI()
    {
        if (ui.sceneSwitcher) ui.sceneSwitcher.SetMode(isInfinite);
        if (ui.infiniteToMain) ui.infiniteToMain.SetMode(isInfinite);
        if (ui.stageSceneSwitcher) ui.stageSceneSwitcher.SetMode(isInfinite);
        if (ui.stageToMain) ui.stageToMain.SetMode(isInfinite);
        if (ui.roundInfoBg) ui.roundInfoBg.SetActive(isInfinite);
        if (ui.stageInfo) ui.stageInfo.SetActive(!isInfinite);
        if (ui.goldText) ui.goldText.text = Static.s_goldCount.ToString("N0");
        if (ui.balls) ui.balls.SetBallBg(isInfinite);
    }

    bool IsHard()
    {
        return !isInfinite && GameManager.Instance != null && GameManager.Instance.gameMode == 1;
    }

    /// <summary>
    /// The selected stage index of the current mode (0 for the infinite mode).
    /// </summary>
    int StageIndex()
    {
        if (GameManager.Instance == null || isInfinite)
            return 0;
        return IsHard() ? GameManager.Instance.selectedHellStage : GameManager.Instance.selectedStage;
    }

    /// <summary>
    /// The number the clear and fail dialogs show: a normal stage's index plus one, a hard rank's as
    /// the map names it (StagePopupUI.Show), rank 0 reading 20.5.
    /// </summary>
    float LevelNumber()
    {
        return IsHard() ? (StageIndex() + 1) * 20 + 0.5f : StageIndex() + 1;
    }

    StageInfo GetStageInfo()
    {
        if (isInfinite)
        {
            // Rounds get harder every m_infiniteRoundsPerLevel; a level with no stage draws from all.
            StageLevel level = (StageLevel)Mathf.Min(m_infiniteCount / m_infiniteRoundsPerLevel, (int)StageLevel.Hard);
            List<StageInfo> list = m_infiniteStageInfos.FindAll(info => info.stageLevel == level);
            if (list.Count == 0)
                list = m_infiniteStageInfos;
            return list[UnityEngine.Random.Range(0, list.Count)];
        }

        List<StageInfo> infos = IsHard() ? m_hardStageInfos : m_stageInfos;
        return infos[Mathf.Clamp(StageIndex(), 0, infos.Count - 1)];
    }

    /// <summary>
    /// The stage's own wind, or with a wind limit a random whole wind up to it (Weak 1, Strong 3).
    /// </summary>
    float GetWind(StageInfo info)
    {
        if (info.limitWind == WindLimit.Weak)
            return UnityEngine.Random.Range(-1, 2);
        if (info.limitWind == WindLimit.Strong)
            return UnityEngine.Random.Range(-3, 4);
        return info.wind;
    }

    void LoadStage()
    {
        StageInfo info = GetStageInfo();

        if (m_stage != null)
        {
            // The old stage goes at the end of the frame; its HoleManager must not be the one the
            // new stage finds, or the new one would destroy itself.
            m_stage.SetActive(false);
            Destroy(m_stage);
            HoleManager.Instance = null;
        }

        GameObject prefab = Resources.Load("Prefab/Stage/" + info.prefabName) as GameObject;
        m_stage = Instantiate(prefab);
        m_holeManager = m_stage.GetComponentInChildren<HoleManager>();

        m_hitCount = 0;
        m_shotCount = 0;
        m_holeManager.SetShooter(isInfinite, shooter.transform, GetWind(info), ui.holeMarks);

        int number = isInfinite ? m_infiniteCount + 1 : StageIndex() + 1;
        if (m_stage3dUI)
        {
            m_stage3dUI.SetStageNumber(number);
            m_stage3dUI.SetNumberPosition(m_holeManager.GetStageNumberPosition());
        }
        if (isInfinite && ui.roundInfoText) ui.roundInfoText.text = number.ToString();
        if (!isInfinite && ui.stageInfoText) ui.stageInfoText.text = number.ToString();

        // One flag per hole, empty (flagImages[0]) until CheckFlag gives it flagImages[1]; the
        // infinite mode has none.
        if (ui.stageFlags != null)
        {
            for (int i = 0; i < ui.stageFlags.Length; i++)
            {
                ui.stageFlags[i].gameObject.SetActive(!isInfinite && i < m_holeManager.holeList.Count);
                if (ui.flagImages != null && ui.flagImages.Length > 0)
                    ui.stageFlags[i].sprite = ui.flagImages[0];
            }
        }

        if (ui.balls) ui.balls.SetBallCount(hitMaxCount, false);
    }

    IEnumerator OpenHoles()
    {
        // One frame, so the new stage's HoleManager has shuffled its holes in Start.
        yield return null;
        m_holeManager.PlayHoleAnimation();
    }

    /// <summary>
    /// The character's start clip has ended: the holes open and the first shot is taken.
    /// </summary>
    public void GameStart()
    {
        if (m_isStarted)
            return;
        m_isStarted = true;
        m_isPause = false;

        SetFollowCamera(m_holeManager.isFollowCamera);

        StartCoroutine(OpenHoles());
        m_slingShot.SetReady();
    }

    public void SetFollowCamera(bool isFollow)
    {
        if (GameCamera.Instance != null)
            GameCamera.Instance.isFollow = isFollow;
    }

    /// <summary>
    /// Shots taken on this stage (this round in the infinite mode), the current one included.
    /// </summary>
    public int GetHitCount()
    {
        return m_hitCount;
    }

    void OnShoot()
    {
        m_hitCount++;
        m_shotCount++;
        if (ui.balls) ui.balls.SetBallCount(hitMaxCount - m_hitCount);
        StopShot();
        m_shotRoutine = StartCoroutine(WaitShot());
    }

    IEnumerator WaitShot()
    {
        yield return new WaitForSeconds(m_shotTime);
        // A ball held by a sticky area or lying in a hole is kinematic: wait for its release, or
        // for the hole to call Next or Result, or for the area to end the game.
        while (m_slingShot.ball != null && m_slingShot.ball.isKinematic)
            yield return null;

        m_shotRoutine = null;
        // The shot scored nothing.
        Next();
    }

    void StopShot()
    {
        if (m_shotRoutine != null)
        {
            StopCoroutine(m_shotRoutine);
            m_shotRoutine = null;
        }
    }

    /// <summary>
    /// A hole earns its flag; scoredCount is the number of holes scored so far.
    /// </summary>
    public void CheckFlag(int scoredCount)
    {
        if (ui.stageFlags != null && scoredCount > 0 && scoredCount <= ui.stageFlags.Length && ui.flagImages != null && ui.flagImages.Length > 1)
        {
            ui.stageFlags[scoredCount - 1].sprite = ui.flagImages[1];
        }
    }

    /// <summary>
    /// The next shot, or game over when none is left.
    /// </summary>
    public void Next()
    {
        StopShot();
        if (isGameOver || m_isResult)
            return;

        if (m_hitCount >= hitMaxCount)
        {
            GameOver();
            return;
        }
        NextShot();
    }

    void NextShot()
    {
        if (nextAction != null)
            nextAction();
        m_slingShot.SetReady();
    }

    /// <summary>
    /// Every hole is in: the clear clip, then the clear dialog, or the next round in the infinite
    /// mode.
    /// </summary>
    public void Result()
    {
        StopShot();
        if (isGameOver || m_isResult)
            return;
        m_isResult = true;
        m_slingShot.SetStop();
        StartCoroutine(ResultAsync());
    }

    IEnumerator ResultAsync()
    {
        // One frame, so the hole's coin callback that called Result adds its gold first.
        yield return null;

        bool isDone = clearAction == null;
        if (clearAction != null)
            clearAction(() => isDone = true);
        while (!isDone)
            yield return null;

        if (isInfinite)
            NextRound();
        else
            ShowClear();
    }

    void NextRound()
    {
        m_infiniteCount++;
        m_isResult = false;
        LoadStage();
        if (GameCamera.Instance != null)
            GameCamera.Instance.ResetView();
        StartCoroutine(OpenHoles());
        NextShot();
    }

    /// <summary>
    /// Medal 0 to 2 by shots beyond one per hole, continues included: none extra is 2 (the best),
    /// one extra is 1.
    /// </summary>
    int GetMedalIndex()
    {
        int extra = m_shotCount - m_holeManager.holeList.Count;
        return Mathf.Clamp(2 - extra, 0, 2);
    }

    void ShowClear()
    {
        int stage = StageIndex();
        int medal = GetMedalIndex();
        int gold = Mathf.Max(0, Static.s_goldCount - m_startGold);

        // Saves the best medal, one more play, and opens the next stage on the map.
        if (IsHard())
        {
            if (stage < Static.s_themeOpenData.Count)
            {
                ThemeOpenInfo theme = Static.s_themeOpenData[stage];
                theme.SetData(true, Mathf.Max(theme.GetMedalIndex(), medal), theme.GetPlayCount() + 1,
                    theme.GetIsPlayHard(), theme.GetIsUseCoin(), theme.GetIsShowAds());
                Static.SaveThemeOpenData();
            }
        }
        else
        {
            MapInfo map = Static.s_mapData[stage];
            map.SetData(true, Mathf.Max(map.GetMedalIndex(), medal), map.GetPlayCount() + 1);
            int last = GameManager.Instance != null ? GameManager.Instance.stageCount - 1 : stage + 1;
            if (Static.s_highLevel < Mathf.Min(stage + 1, last))
                Static.s_highLevel = Mathf.Min(stage + 1, last);
        }
        Static.SaveUserData();

        ClearUI clear = ui.clearUI;
        clear.SetLevelText(LevelNumber());
        clear.SetGoldText(gold);
        if (clear.m_medals != null)
        {
            for (int i = 0; i < clear.m_medals.Length; i++)
                clear.m_medals[i].SetActive(i <= medal);
        }
        clear.Show();
    }

    public void GameOver()
    {
        if (isGameOver || m_isResult)
            return;
        isGameOver = true;
        StopShot();
        m_slingShot.SetStop();

        if (!isInfinite)
        {
            // A lost stage spends one life.
            if (Static.s_lifeCount > 0)
                Static.s_lifeCount--;
            Static.SaveUserData();
        }

        if (failAction != null)
            failAction();
        StartCoroutine(GameOverAsync());
    }

    IEnumerator GameOverAsync()
    {
        yield return new WaitForSeconds(m_dialogDelay);
        if (isInfinite)
            ShowContinue();
        else
            ShowFailed();
    }

    void ShowFailed()
    {
        // With no life left the player may only refill lives (ad or gold) before retrying.
        bool hasLife = Static.s_lifeCount > 0;
        FailedUI failed = ui.failedUI;
        failed.SetLevelText(LevelNumber());
        failed.SetDesc(hasLife ? 0 : 1);
        failed.SetVisibleButtonReplay(hasLife);
        failed.SetVisibleButtonAds(!hasLife);
        failed.SetVisibleButtonCost(!hasLife);
        failed.Show();
    }

    void ShowContinue()
    {
        int score = m_infiniteCount;
        // The best is stored one less than it is shown (TitleUI adds one).
        if (Static.s_infiniteCount < score - 1)
            Static.s_infiniteCount = score - 1;
        Static.SaveUserData();

        ContinueUI dialog = ui.continueUI;
        dialog.SetLevelText(score);
        dialog.SetMessageText(score);
        dialog.SetBestText(Static.s_infiniteCount + 1);
        dialog.SetGoldText(Mathf.Max(0, Static.s_goldCount - m_startGold));
        dialog.SetContinueGoldText(GetContinueGold());
        dialog.SetDesc(0);
        dialog.SetVisibleButtonContinue(true);
        dialog.Show();

        GameCenterController.Instance.SetLeaderBoardScore(score);
        dialog.m_imageLoading.SetActive(true);
        Action hideLoading = () => dialog.m_imageLoading.SetActive(false);
        GameCenterController.Instance.GetLeaderInfiniteBoardScores(dialog, m_rankObject, hideLoading, hideLoading);
    }

    int GetContinueGold()
    {
        return m_continueGold * (m_continueCount + 1);
    }

    /// <summary>
    /// Pays for a continue: a full set of shots on the same holes. Too little gold opens the shop
    /// and returns false.
    /// </summary>
    public bool GoldForContinue()
    {
        int price = GetContinueGold();
        if (Static.s_goldCount < price)
        {
            ShowShop();
            return false;
        }

        if (ui.goldText)
            DGAnimation.Instance.AnimateNumberUGUI(ui.goldText, Static.s_goldCount, Static.s_goldCount - price, 1f, "N0");
        Static.s_goldCount -= price;
        Static.SaveUserData();
        // The spend is not taken off the gold earned in this play.
        m_startGold -= price;
        m_continueCount++;

        m_hitCount = 0;
        if (ui.balls) ui.balls.SetBallCount(hitMaxCount, false);
        isGameOver = false;
        m_isPause = false;
        NextShot();
        return true;
    }

    public void ShowShop()
    {
        if (ui.shopPop != null)
            ui.shopPop.Show();
    }

    public void Restart()
    {
        GoToMain(() => GameManager.Instance.MoveGame());
    }

    /// <summary>
    /// The next stage of the same mode; the last one replays. A stage past the end of the
    /// StageInfo list plays its last entry (GetStageInfo). A next stage or rank that the map keeps
    /// locked is not started: the title opens, where the map offers it.
    /// </summary>
    public void NextStage()
    {
        bool isHard = IsHard();
        int next = isHard
            ? Mathf.Min(GameManager.Instance.selectedHellStage + 1, Static.s_themeOpenData.Count - 1)
            : Mathf.Min(GameManager.Instance.selectedStage + 1, GameManager.Instance.stageCount - 1);
        if (!IsOpen(next, isHard))
        {
            GoToMain(() => GameManager.Instance.MoveTitle());
            return;
        }

        if (isHard)
        {
            GameManager.Instance.selectedHellStage = next;
        }
        else
        {
            GameManager.Instance.selectedStage = next;
        }
        GoToMain(() => GameManager.Instance.MoveGame());
    }

    /// <summary>
    /// The map's locks (StageSpotUI.OnTouchUp): a stage is open up to the high level, and every
    /// 20th after the first once the hard rank before it is bought; a hard rank opens at high level
    /// (rank + 1) * 20 and once bought.
    /// </summary>
    public static bool IsOpen(int index, bool isHard)
    {
        if (isHard)
        {
            return Static.s_highLevel >= (index + 1) * 20 && Static.s_themeOpenData[index].GetIsOpen();
        }
        return Static.s_highLevel >= index && (index % 20 != 0 || index == 0 || Static.s_themeOpenData[index / 20 - 1].GetIsOpen());
    }

    /// <summary>
    /// Closes the scene panel, then runs done (a scene load).
    /// </summary>
    public void GoToMain(Action done)
    {
        m_isPause = true;
        if (LoadScenePanel.Instance != null)
            LoadScenePanel.Instance.HideScene(done);
        else
            done();
    }
}
