using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The persistent game object: it survives scene loads, loads the saved state once, signs in once
/// at start, and carries the chosen stage, mode and skill from the title into the stage scene.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    /// <summary>
    /// Normal stage index (0-based).
    /// </summary>
    public int selectedStage;
    /// <summary>
    /// Hard stage rank (0-based).
    /// </summary>
    public int selectedHellStage;
    /// <summary>
    /// 0 normal, 1 hard, 2 endless.
    /// </summary>
    public int gameMode;
    /// <summary>
    /// Number of normal stages, one per map data entry.
    /// </summary>
    public int stageCount;

    /// <summary>
    /// Raised whenever SetSkill picks a skill; the skill buttons refresh their highlight.
    /// </summary>
    public Action actionUseSkill;

    /// <summary>
    /// The picked skill as a Skill value; -1 (Skill.None) means none.
    /// </summary>
    private int m_skillIndex = (int)Skill.None;

    void Awake()
    {
        // Only the first instance is kept; a copy from a reloaded scene removes itself.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);

        // 저장된 데이터는 한 번만 읽는다.
        Static.LoadUserData();
        MultiStatic.LoadUserData();

        stageCount = Static.s_mapData.Count;
    }

    void Start()
    {
        // The game signs in once at start; the result only updates the cancelled flag in Static.
        GameCenterController.Instance.LoginGameCenter(success => { });
    }

    public void MoveTitle()
    {
        SceneManager.LoadScene("Main");
    }

    public void MoveGame()
    {
        SceneManager.LoadScene("Game");
    }

    /// <summary>
    /// Loads a scene by name; the title's PvP button loads "MultiScene" and the multi scene's
    /// Bluetooth button "NearbyScene".
    /// </summary>
    public void MoveScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// Plays the next normal stage: the highest one reached, clamped to the last stage. As on the
    /// map, no lives opens the empty-ball popup instead.
    /// </summary>
    public void PlayNormal()
    {
        if (Static.s_lifeCount <= 0)
        {
            if (TitleUI.Instance && TitleUI.Instance.m_popupEmptyBall)
            {
                TitleUI.Instance.m_popupEmptyBall.SetActive(true);
            }
            return;
        }

        int stage = Mathf.Clamp(Static.s_highLevel, 0, stageCount - 1);
        // Every 20th stage needs the previous hard rank bought; until then the last open stage,
        // the one before it, is played.
        if (!StageManager.IsOpen(stage, false))
        {
            stage--;
        }

        selectedStage = stage;
        gameMode = 0;
        MoveGame();
    }

    /// <summary>
    /// Starts the endless mode.
    /// </summary>
    public void PlayInfinite()
    {
        gameMode = 2;
        MoveGame();
    }

    public void SetSkill(int index)
    {
        m_skillIndex = index;
        if (actionUseSkill != null)
        {
            actionUseSkill();
        }
    }

    public int GetSkillIndex()
    {
        return m_skillIndex;
    }
}
