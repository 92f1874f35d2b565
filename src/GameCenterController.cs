/*
 * Signs the player in through Google Play Games and fills ranking panels from two sources:
 * WebManager for the infinite and PvP boards, and the Play Games leaderboard for the round-based
 * board. Each list method first destroys the rows under the panel's parent, then requests data. On
 * the callback it instantiates one row prefab per entry, styles it, fills the player's own row and
 * calls result; a failed request calls error. Reporting scores depends on
 * Social.localUser.authenticated. GetLeaderBoardScores fills m_userProfiles and m_pics in step and
 * starts WaitPics, which waits for profile images and copies them into the paired Image
 * components.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class GameCenterController : MonoBehaviour {
    /// <summary>
    /// Picture slots for WaitPics; index k pairs with m_userProfiles[k]. Both lists are cleared and
    /// filled together in GetLeaderBoardScores.
    /// </summary>
    private List<Image> m_pics = new List<Image>();
    private List<IUserProfile> m_userProfiles = new List<IUserProfile>();

    private static GameCenterController _instance;
    /// <summary>
    /// Created on the first login and reused by later ones; it only logs the outcome and sets or
    /// clears the canceled-login flag in Static.
    /// </summary>
    static Action<bool> authCallback;

    /// <summary>
    /// Returns the cached instance if there is one. Otherwise it uses the first component found in
    /// the scene, and failing that creates a new GameObject named after the type and adds the
    /// component to it.
    /// </summary>
    public static GameCenterController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<GameCenterController>();
                
                if (!_instance)
                {
                    var obj = new GameObject(typeof(GameCenterController).ToString());
                    _instance = obj.AddComponent<GameCenterController>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Only the first instance registers itself; a later copy keeps running, but Instance still
    /// points at the first.
    /// </summary>
    public virtual void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    /// <summary>
    /// If the player is already signed in, result gets true at once. Otherwise this configures Play
    /// Games with saved games and debug logging, and activates it, which makes it the active Social
    /// platform. It then starts two sign-ins: one with authCallback and one through
    /// Social.localUser, whose outcome goes to result.
    /// </summary>
    public void LoginGameCenter(Action<bool> result)
    {
        if (!Social.localUser.authenticated)
        {

            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.DebugLogEnabled = true;
            PlayGamesPlatform.Activate();

            if (authCallback == null)
            {
                authCallback = delegate(bool success) //An action for a callback
                {
                    if (success)
                    {
                        Debug.Log("Success");
                        Static.UnSetIsCanceledLoginGameCenter();
                    }
                    else
                    {
                        Debug.Log("Failed");
                        Static.SetIsCanceledLoginGameCenter();
                    }

                };
            }

            PlayGamesPlatform.Instance.Authenticate(authCallback);


            Social.localUser.Authenticate((bool success) =>
            {
                // result runs before the canceled flag is updated, so a caller that reads that
                // flag inside result sees the value from before this attempt.
                result.Invoke(success);

                if (success)
                {
                    Debug.Log("Authenticated, checking achievements");
                    Static.UnSetIsCanceledLoginGameCenter();
                }
                else
                {
                    Debug.Log("Failed to authenticate");
                    Static.SetIsCanceledLoginGameCenter();
                }

            });
        }
        else
        {
            result.Invoke(true);
        }

    }


    /// <summary>
    /// The score is reported only when the player is signed in; otherwise it is dropped without
    /// notice. The lowercased locale country code is sent with the Social user id and name.
    /// </summary>
    public void SetLeaderBoardScore(int score)
    {
        if (Social.localUser.authenticated)
        {
            string localCountryCode = DGNative.Instance.UserLocaleCountryCode.ToLower();
            WebManager.Instance.ReportInfiniteScore(Social.localUser.id, Social.localUser.userName, localCountryCode, score);
        }
    }


    /// <summary>
    /// Uses the same sign-in check and payload as SetLeaderBoardScore, but sends win and loss
    /// counts instead of a score.
    /// </summary>
    public void SetLeaderBoardPvPScore(int win, int lose)
    {
        if (Social.localUser.authenticated)
        {
            string localCountryCode = DGNative.Instance.UserLocaleCountryCode.ToLower();
            WebManager.Instance.ReportPvpScore(Social.localUser.id, Social.localUser.userName, localCountryCode, win, lose);
        }
    }

    /// <summary>
    /// Fills the ContinueUI ranking. It clears the old rows, requests the infinite leaderboard with
    /// the user id and 100, then builds one row per returned entry plus the player's own row before
    /// calling result. A failed request goes straight to error.
    /// </summary>
    public void GetLeaderInfiniteBoardScores(ContinueUI continueUI, GameObject rankObject, Action result, Action error)
    {
        if (continueUI.m_ranksParent.childCount > 0)
        {
            // Children are destroyed from last to first. Destroy is deferred to the end of the
            // frame, so childCount does not change while this loop runs.
            for (int i = continueUI.m_ranksParent.childCount - 1; i >= 0; i--)
            {
                Destroy(continueUI.m_ranksParent.GetChild(i).gameObject);
            }
        }

        WebManager.Instance.LoadInfiniteLeaderboard(Social.localUser.id, 100, (dataArray, my_rank, my_score) =>
            {

                if (dataArray.Count > 0)
                {
                    for (int i = 0; i < dataArray.Count; i++)
                    {
                        GameObject newRank = GameObject.Instantiate(rankObject);

                        newRank.transform.SetParent(continueUI.m_ranksParent);
                        newRank.transform.localScale = Vector3.one;
                        newRank.transform.localPosition = Vector3.zero;

                        // Row backgrounds alternate by index parity: even indices get one colour
                        // and odd indices the other.
                        if (i % 2 == 0)
                        {
                            newRank.GetComponent<Image>().color = Static.HexToColor("856A4D");
                        }
                        else
                        {
                            newRank.GetComponent<Image>().color = Static.HexToColor("56422D");
                        }

                        RankList rankList = newRank.GetComponent<RankList>();

                        // Indices 0, 1 and 2 each get their own colour for the rank and score
                        // text; every later row keeps the default.
                        string hexColor = "#FFFFFFFF";
                        if (i == 0)
                            hexColor = "#FFAE00FF";
                        else if (i == 1)
                            hexColor = "#B2E2FFFF";
                        else if (i == 2)
                            hexColor = "#E3CEA0FF";

                        // The rank shown is the position in the returned list plus one, not a rank
                        // sent by the server. N0 adds group separators.
                        rankList.m_rank.text = string.Format("<color={0}>{1:N0}</color>", hexColor, (i + 1));

                        string name = DGMisc.DecodeEncodedNonAsciiCharacters(dataArray[i].name);
                        // A name longer than 10 characters is cut to its first 8 characters plus
                        // "..", so "abcdefghijk" becomes "abcdefgh..". Names of 9 or 10 characters
                        // are kept whole.
                        if (name.Length > 10)
                            name = name.Substring(0, 8) + "..";

                        rankList.m_name.text = name;

                        rankList.m_score.text = string.Format("<color={0}>{1:N0}</color>", hexColor, dataArray[i].score);
                        // The flag sprite is loaded from Resources by the entry's country code;
                        // Resources.Load returns null when no sprite matches.
                        rankList.m_flag.sprite = Resources.Load<Sprite>(string.Format("Flags/{0}", dataArray[i].countryCode));
                    }

                }

                string rank = "-";
                string score = "-";
                // A my_rank of zero or below means the player has no place, so both rank and score
                // show "-".
                if (my_rank > 0)
                {
                    rank = my_rank.ToString("N0");
                    score = my_score.ToString("N0");
                }

                string localCountryCode = DGNative.Instance.UserLocaleCountryCode.ToLower();

                continueUI.m_myRank.m_rank.text = rank;
                continueUI.m_myRank.m_name.text = Social.localUser.userName;
                continueUI.m_myRank.m_score.text = score;
                // The player's own flag uses the device locale's lowercased country code, not a
                // code from the server.
                continueUI.m_myRank.m_flag.sprite = Resources.Load<Sprite>(string.Format("Flags/{0}", localCountryCode));

                result.Invoke();
            }, () =>
            {
                error.Invoke();
            });
    }

    /// <summary>
    /// Follows the same flow as GetLeaderInfiniteBoardScores, but for the PopRanking panel. Names
    /// are not shortened, the list parent is moved back to its origin, and medal prefabs are added
    /// to the top three rows and to the own row when it ranks 1 to 3.
    /// </summary>
    public void GetInfiniteScores(PopRanking popRanking, GameObject rankObject, Action result, Action error)
    {
        if (popRanking.m_ranksParent.childCount > 0)
        {
            for (int i = popRanking.m_ranksParent.childCount - 1; i >= 0; i--)
            {
                Destroy(popRanking.m_ranksParent.GetChild(i).gameObject);
            }
        }

        // Resets the list parent's anchored position to (0, 0) before the new rows are added.
        popRanking.m_ranksParent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

        WebManager.Instance.LoadInfiniteLeaderboard(Social.localUser.id, 100, (dataArray, my_rank, my_score) =>
            {
                if (dataArray.Count > 0)
                {
                    for (int i = 0; i < dataArray.Count; i++)
                    {
                        GameObject newRank = GameObject.Instantiate(rankObject);

                        newRank.transform.SetParent(popRanking.m_ranksParent);
                        newRank.transform.localScale = Vector3.one;
                        newRank.transform.localPosition = Vector3.zero;

                        if (i % 2 == 0)
                        {
                            newRank.GetComponent<Image>().color = Static.HexToColor("856A4D");
                        }
                        else
                        {
                            newRank.GetComponent<Image>().color = Static.HexToColor("56422D");
                        }

                        RankList rankList = newRank.GetComponent<RankList>();

                        string hexColor = "#FFFFFFFF";
                        if (i == 0)
                            hexColor = "#FFAE00FF";
                        else if (i == 1)
                            hexColor = "#B2E2FFFF";
                        else if (i == 2)
                            hexColor = "#E3CEA0FF";

                        rankList.m_rank.text = string.Format("<color={0}>{1:N0}</color>", hexColor, (i + 1));
                        rankList.m_name.text = DGMisc.DecodeEncodedNonAsciiCharacters(dataArray[i].name);
                        rankList.m_score.text = string.Format("<color={0}>{1:N0}</color>", hexColor, dataArray[i].score);
                        rankList.m_flag.sprite = Resources.Load<Sprite>(string.Format("Flags/{0}", dataArray[i].countryCode));

                        // The test i + 1 < 4 picks positions 1 to 3. The {0:00} format pads the
                        // number, so the second row loads "Prefab/Infinite Medal_02_leader".
                        if (i + 1 < 4)
                        {
                            var medalPrefab = Resources.Load(string.Format("Prefab/Infinite Medal_{0:00}_leader", (i + 1))) as GameObject;
                            var medal = GameObject.Instantiate<GameObject>(medalPrefab);

                            medal.transform.SetParent(rankList.m_medalPivot.transform);

                            medal.transform.localScale = Vector3.one;
                            medal.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                            // The medal sits at the pivot's origin with a size of 40 by 54.
                            medal.GetComponent<RectTransform>().sizeDelta = new Vector2(40, 54);
                        }
                    }

                }

                // The own medal of an earlier opening is removed before a new one is added.
                Transform myMedalPivot = popRanking.m_myRank.m_medalPivot.transform;
                for (int i = myMedalPivot.childCount - 1; i >= 0; i--)
                {
                    Destroy(myMedalPivot.GetChild(i).gameObject);
                }

                string rank = "-";
                string score = "-";
                if (my_rank > 0)
                {
                    rank = my_rank.ToString("N0");
                    score = my_score.ToString("N0");

                    // An own rank of 1 to 3 uses the same medal naming as the list rows, keyed by
                    // my_rank.
                    if (my_rank < 4)
                    {
                        var medalPrefab = Resources.Load(string.Format("Prefab/Infinite Medal_{0:00}_leader", my_rank)) as GameObject;
                        var medal = GameObject.Instantiate<GameObject>(medalPrefab);

                        medal.transform.SetParent(popRanking.m_myRank.m_medalPivot.transform);

                        medal.transform.localScale = Vector3.one;
                        medal.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                        medal.GetComponent<RectTransform>().sizeDelta = new Vector2(40, 54);
                    }
                }

                string localCountryCode = DGNative.Instance.UserLocaleCountryCode.ToLower();

                popRanking.m_myRank.m_rank.text = rank;
                popRanking.m_myRank.m_name.text = Social.localUser.userName;
                popRanking.m_myRank.m_score.text = score;
                popRanking.m_myRank.m_flag.sprite = Resources.Load<Sprite>(string.Format("Flags/{0}", localCountryCode));

                result.Invoke();
            }, () =>
            {
                error.Invoke();
            });

    }

    /// <summary>
    /// PvP version of GetInfiniteScores. Each row also gets a win-rate text and a grade image from
    /// GradeImages, and the own row is read from the myData array instead of separate rank and
    /// score values.
    /// </summary>
    public void GetPvpScores(PopRanking popRanking, GameObject rankObject, Action result, Action error)
    {
        if (popRanking.m_ranksParent.childCount > 0)
        {
            for (int i = popRanking.m_ranksParent.childCount - 1; i >= 0; i--)
            {
                Destroy(popRanking.m_ranksParent.GetChild(i).gameObject);
            }
        }

        popRanking.m_ranksParent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

        WebManager.Instance.LoadPvpLeaderboard(Social.localUser.id, 100, (dataArray, myData) =>
            {
                if (dataArray.Count > 0)
                {
                    for (int i = 0; i < dataArray.Count; i++)
                    {
                        GameObject newRank = GameObject.Instantiate(rankObject);

                        newRank.transform.SetParent(popRanking.m_ranksParent);
                        newRank.transform.localScale = Vector3.one;
                        newRank.transform.localPosition = Vector3.zero;

                        if (i % 2 == 0)
                        {
                            newRank.GetComponent<Image>().color = Static.HexToColor("4B6494");
                        }
                        else
                        {
                            newRank.GetComponent<Image>().color = Static.HexToColor("324262");
                        }

                        RankList rankList = newRank.GetComponent<RankList>();

                        string hexColor = "#FFFFFFFF";
                        if (i == 0)
                            hexColor = "#FFAE00FF";
                        else if (i == 1)
                            hexColor = "#B2E2FFFF";
                        else if (i == 2)
                            hexColor = "#E3CEA0FF";

                        rankList.m_rank.text = string.Format("<color={0}>{1:N0}</color>", hexColor, (i + 1));
                        rankList.m_name.text = DGMisc.DecodeEncodedNonAsciiCharacters(dataArray[i].name);

                        rankList.m_score.text = string.Format("<color={0}>{1:N0}</color>", hexColor, dataArray[i].score);
                        rankList.m_flag.sprite = Resources.Load<Sprite>(string.Format("Flags/{0}", dataArray[i].countryCode));
                        // The winRate sent by the server is shown as is with a percent sign; the
                        // own row's rate is computed here instead.
                        rankList.m_rate.text = string.Format("{0}%", dataArray[i].winRate);

                        // The grade uses the list position (i + 1) as the rank and the entry's
                        // percent. GradeImages.SetImage grades ranks up to 10 by rank and higher
                        // ranks by percent.
                        GradeImages.Instance.SetImage(rankList.m_grade, i + 1, dataArray[i].percent);
                    }

                }

                string localCountryCode = DGNative.Instance.UserLocaleCountryCode.ToLower();

                string rank = "-";
                string score = "-";
                string rate = "-";
                // myData is read by index: [0] rank, [1] wins (also shown as the score), [2]
                // losses, [3] the percent passed to the grade. A rank of zero or below leaves
                // every own text as "-" and does not set the grade image.
                if (myData[0] > 0)
                {
                    rank = myData[0].ToString("N0");

                    // This passes the player's real rank, so ranks 1 to 10 are graded by rank and
                    // higher ranks by myData[3].
                    GradeImages.Instance.SetImage(popRanking.m_myRank.m_grade, myData[0], myData[3]);
                    score = myData[1].ToString("N0");
                    // Win rate comes from wins / (wins + losses), truncated; e.g. 7 wins and 3
                    // losses give 70%, and no games give 0%.
                    rate = string.Format("{0}%", myData[1] + myData[2] > 0 ? (int)((float)myData[1] / (myData[1] + myData[2]) * 100.0f) : 0);
                }

                popRanking.m_myRank.m_rank.text = rank;
                popRanking.m_myRank.m_name.text = Social.localUser.userName;
                popRanking.m_myRank.m_score.text = score;
                popRanking.m_myRank.m_flag.sprite = Resources.Load<Sprite>(string.Format("Flags/{0}", localCountryCode));
                popRanking.m_myRank.m_rate.text = rate;

                result.Invoke();
            }, () =>
            {
                error.Invoke();
            });

    }

    /// <summary>
    /// Fills the round-based board from Play Games. It loads up to 50 top public all-time scores
    /// for Define._leaderBoardId, then the profiles for those IDs, and builds the rows and the own
    /// row. result is called as soon as the rows exist, before WaitPics adds the pictures.
    /// </summary>
    public void GetLeaderBoardScores(ContinueUI continueUI, GameObject rankObject, Action result, Action error)
    {
        if (continueUI.m_ranksParent.childCount > 0)
        {
            for (int i = continueUI.m_ranksParent.childCount - 1; i >= 0; i--)
            {
                Destroy(continueUI.m_ranksParent.GetChild(i).gameObject);
            }
        }

        // Cleared before the request so WaitPics only sees the profiles and images from this load;
        // a WaitPics of an earlier load is stopped first.
        StopCoroutine("WaitPics");
        m_pics.Clear();
        m_userProfiles.Clear();

        // When the score list is empty, error is called and no profiles are requested.
        PlayGamesPlatform.Instance.LoadScores(Define._leaderBoardId, GooglePlayGames.BasicApi.LeaderboardStart.TopScores, 50, GooglePlayGames.BasicApi.LeaderboardCollection.Public, GooglePlayGames.BasicApi.LeaderboardTimeSpan.AllTime, (scoreData) =>
            {
                
                if (scoreData.Scores.Length > 0)
                {
                    List<string> userIDS = new List<string>();
                    List<int> ranks = new List<int>();
                    List<long> values = new List<long>();

                    for (int i = 0; i < scoreData.Scores.Length; i++)
                    {
                        userIDS.Add(scoreData.Scores[i].userID);
                        ranks.Add(scoreData.Scores[i].rank);
                        values.Add(scoreData.Scores[i].value);
                    }

                    // Profiles may come back in a different order, so each score, in the board's
                    // order, is matched to its profile by user ID.
                    Social.LoadUsers(userIDS.ToArray(), (userProfiles) =>
                        {
                            if (userProfiles.Length > 0)
                            {
                                for (int j = 0; j < userIDS.Count; j++)
                                {

                                    for (int i = 0; i < userProfiles.Length; i++)
                                    {
                                        if (userProfiles[i].id.CompareTo(userIDS[j]) == 0)
                                        {
                                            string rank = ranks[j].ToString();
                                            string userName = userProfiles[i].userName;
                                            string storedScore = values[j].ToString();

                                            // The stored value packs a country index into its last
                                            // three digits. For example, 12034 shows "12" and
                                            // reads Static.s_countryCode[34]. Values of three
                                            // digits or fewer make no row and add no profile,
                                            // which keeps m_userProfiles and m_pics the same
                                            // length.
                                            if (storedScore.Length > 3)
                                            {
                                                string shownScore = storedScore.Substring(0, storedScore.Length - 3);
                                                string countryIndex = storedScore.Substring(storedScore.Length - 3, 3);
                                                string countryCode = Static.s_countryCode[int.Parse(countryIndex)];

                                                GameObject newRank = GameObject.Instantiate(rankObject);

                                                newRank.transform.SetParent(continueUI.m_ranksParent);
                                                newRank.transform.localScale = Vector3.one;
                                                newRank.transform.localPosition = Vector3.zero;

                                                RankList rankList = newRank.GetComponent<RankList>();

                                                // Highlight colour comes from the score index j,
                                                // the top three of the board.
                                                string hexColor = "#BCBCBCFF";
                                                if (j == 0)
                                                    hexColor = "#FFAE00FF";
                                                else if (j == 1)
                                                    hexColor = "#B2E2FFFF";
                                                else if (j == 2)
                                                    hexColor = "#AE8F67FF";

                                                rankList.m_rank.text = string.Format("<color={0}>{1}</color>", hexColor, rank);
                                                rankList.m_name.text = userName;
                                                // The shown score appears in a larger size and the
                                                // highlight colour, with "Round" on a second line.
                                                rankList.m_score.text = string.Format("<size=40><color={0}>{1}</color></size>\nRound", hexColor, shownScore);
                                                rankList.m_flag.sprite = Resources.Load<Sprite>(string.Format("Flags/{0}", countryCode));

                                                // The profile and its picture slot are added
                                                // together so that WaitPics can pair them by index.
                                                m_userProfiles.Add(userProfiles[i]);
                                                m_pics.Add(rankList.m_pic);
                                            }
                                            // Stops after the first ID match, so each score
                                            // makes at most one row.
                                            break;
                                        }
                                    }

                                }

                                // When PlayerScore is null, or its value has three digits or
                                // fewer, the own row keeps whatever it showed before.
                                if (scoreData.PlayerScore != null)
                                {

                                    string rank = scoreData.PlayerScore.rank.ToString();
                                    string userName = Social.localUser.userName;
                                    string storedScore = scoreData.PlayerScore.value.ToString();

                                    if (storedScore.Length > 3)
                                    {
                                        string shownScore = storedScore.Substring(0, storedScore.Length - 3);
                                        string countryIndex = storedScore.Substring(storedScore.Length - 3, 3);
                                        string countryCode = Static.s_countryCode[int.Parse(countryIndex)];

                                        continueUI.m_myRank.m_rank.text = rank;
                                        continueUI.m_myRank.m_name.text = userName;
                                        continueUI.m_myRank.m_score.text = string.Format("<size=40><color=#565656FF>{0}</color></size>\nRound", shownScore);
                                        continueUI.m_myRank.m_flag.sprite = Resources.Load<Sprite>(string.Format("Flags/{0}", countryCode));

                                        // The signed-in user is added as the profile for the own
                                        // row's picture.
                                        m_userProfiles.Add(Social.localUser);
                                        m_pics.Add(continueUI.m_myRank.m_pic);
                                    }
                                }

                                // The coroutine is started by name so that the
                                // StopCoroutine("WaitPics") call in the next load can stop it.
                                StartCoroutine("WaitPics");

                                result.Invoke();
                            }
                        else
                            {
                                // An empty profile result counts as a failure even though scores
                                // were found, and no rows are built.
                                error.Invoke();
                            }
                        });
                }
                else
                {
                    error.Invoke();
                }
            });
    }

    /// <summary>
    /// Checks the profiles every 0.1 s and turns each image that has arrived into a sprite on the
    /// paired Image, once per profile. It ends when every profile has been counted or after 31
    /// passes.
    /// </summary>
    IEnumerator WaitPics()
    {
        // One flag per picture slot, indexed by profile position; this works because both lists
        // are filled in step.
        List<bool> isSetSprite = new List<bool>();
        for (int i = 0; i < m_pics.Count; i++)
        {
            isSetSprite.Add(false);
        }

        int timeCount = 0;
        int userCount = 0;
        Texture2D texture = null;
        while (true)
        {
            for (int i = 0; i < m_userProfiles.Count; i++)
            {
                // A null profile is never counted, so a list that contains one runs until the time
                // limit.
                if (m_userProfiles[i] != null)
                {
                    texture = m_userProfiles[i].image;

                    if (texture != null && isSetSprite[i] == false)
                    {
                        userCount++;

                        Rect rect = new Rect(0, 0, texture.width, texture.height);
                        if (m_pics[i] != null)
                        {
                            // The sprite covers the whole texture, with a centre pivot and 100
                            // pixels per unit. If the Image has been destroyed, the profile still
                            // counts as done.
                            m_pics[i].sprite = Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f), 100);
                        }
                        isSetSprite[i] = true;
                    }
                }
            }

            // For example, with 4 profiles the loop ends on the pass that brings userCount to 4.
            if (m_userProfiles.Count == userCount)
                break;

            timeCount++;

            // timeCount passes 30 only after the 31st pass, so there are at most 30 waits of 0.1
            // s, about 3 s in total.
            if (timeCount > 30)
                break;
            
            yield return new WaitForSeconds(0.1f);
        }
    }

}
