using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The player's saved state and the rules every scene shares. Each record is stored like
/// MultiStatic's: Base64 of compact JSON under one PlayerPrefs key ("UserData", "MapData",
/// "AchieveData", "ThemeOpenData").
/// </summary>
public static class Static
{
    // 스테이지 100개: 업적 한 줄이 20 스테이지이므로 5줄, 하드 단계도 20 스테이지마다 하나씩 5개.
    const int STAGE_COUNT = 100;
    const int ROW_COUNT = STAGE_COUNT / 20;

    // One-time popups, by the one-based stage just played (ClearUI passes selectedStage + 1).
    // Each fires on the first clear at or past its stage, then is marked in PlayerPrefs:
    // review 1 at stage 10, endless mode at 15, versus at 25, review 2 at 40.
    const int REVIEW_POP1_STAGE = 10;
    const int INFINITE_POP_STAGE = 15;
    const int PVP_POP_STAGE = 25;
    const int REVIEW_POP2_STAGE = 40;

    /* 재화 */
    public static int s_goldCount = 0;
    public static int s_cubeCount = 0;
    public static int s_lifeCount = 5;

    /* 진행 */
    // Highest stage index the player may start.
    public static int s_highLevel = 0;
    public static List<MapInfo> s_mapData = NewList(STAGE_COUNT, () => new MapInfo());
    // One reward flag per 20-stage row (ButtonInit).
    public static List<bool> s_achieveData = NewList(ROW_COUNT, () => false);
    // One entry per hard rank.
    public static List<ThemeOpenInfo> s_themeOpenData = NewList(ROW_COUNT, () => new ThemeOpenInfo());

    /* 캐릭터 */
    public static List<ItemLevelInfo> s_itemHead = new List<ItemLevelInfo> { new ItemLevelInfo(0, 1) };
    public static List<ItemLevelInfo> s_itemBody = new List<ItemLevelInfo> { new ItemLevelInfo(0, 1) };
    public static List<ItemLevelInfo> s_itemStick = new List<ItemLevelInfo> { new ItemLevelInfo(0, 1) };
    public static int s_headIndex = 0;
    public static int s_bodyIndex = 0;
    public static int s_stickIndex = 0;
    // Body offset of the equipped body; -100 means the body has none.
    public static float s_curCharacterPosY = 0f;

    /* 무한 모드, 대전 */
    // Stored as best - 1 (TitleUI shows s_infiniteCount + 1).
    public static int s_infiniteCount = 0;
    public static int s_myPvpRank = 0;
    public static int s_myPvpPercent = 0;

    /* 설정 */
    public static string s_language = "English";
    public static int s_languageIndex = 0;
    public static bool s_isShadow = true;
    public static bool s_isNoAds = false;

    /* 드릴러 */
    public static int s_drillerClickCount = 100;
    public static bool s_isDrillerAdsWatched = false;

    /* 시간 */
    // Unix seconds when the gift wheel is due.
    public static long s_giftTime = 0;
    // Per session: the first GiftTimer of a run restarts the cooldown.
    public static bool s_isInitializedGiftTimer = false;
    public static int s_playCount = 0;
    // Unix seconds of the last interstitial.
    public static long s_playTime = 0;

    /* 플래그 */
    public static bool s_isPlayedIntro = false;
    public static bool s_isShowInfFinger = false;
    public static bool s_isShowPvpFinger = false;
    // Per session: set when the endless popup unlocks the title's button.
    public static bool s_isShowInfiniteBtn = false;

    // ISO 3166-1 country codes in lower case (the Flags/ sprite names), alphabetical; a
    // leaderboard score's last three digits index this table.
    public static string[] s_countryCode = {
        "ad", "ae", "af", "ag", "ai", "al", "am", "ao", "aq", "ar", "as", "at", "au", "aw", "ax", "az",
        "ba", "bb", "bd", "be", "bf", "bg", "bh", "bi", "bj", "bl", "bm", "bn", "bo", "bq", "br", "bs",
        "bt", "bv", "bw", "by", "bz", "ca", "cc", "cd", "cf", "cg", "ch", "ci", "ck", "cl", "cm", "cn",
        "co", "cr", "cu", "cv", "cw", "cx", "cy", "cz", "de", "dj", "dk", "dm", "do", "dz", "ec", "ee",
        "eg", "eh", "er", "es", "et", "fi", "fj", "fk", "fm", "fo", "fr", "ga", "gb", "gd", "ge", "gf",
        "gg", "gh", "gi", "gl", "gm", "gn", "gp", "gq", "gr", "gs", "gt", "gu", "gw", "gy", "hk", "hm",
        "hn", "hr", "ht", "hu", "id", "ie", "il", "im", "in", "io", "iq", "ir", "is", "it", "je", "jm",
        "jo", "jp", "ke", "kg", "kh", "ki", "km", "kn", "kp", "kr", "kw", "ky", "kz", "la", "lb", "lc",
        "li", "lk", "lr", "ls", "lt", "lu", "lv", "ly", "ma", "mc", "md", "me", "mf", "mg", "mh", "mk",
        "ml", "mm", "mn", "mo", "mp", "mq", "mr", "ms", "mt", "mu", "mv", "mw", "mx", "my", "mz", "na",
        "nc", "ne", "nf", "ng", "ni", "nl", "no", "np", "nr", "nu", "nz", "om", "pa", "pe", "pf", "pg",
        "ph", "pk", "pl", "pm", "pn", "pr", "ps", "pt", "pw", "py", "qa", "re", "ro", "rs", "ru", "rw",
        "sa", "sb", "sc", "sd", "se", "sg", "sh", "si", "sj", "sk", "sl", "sm", "sn", "so", "sr", "ss",
        "st", "sv", "sx", "sy", "sz", "tc", "td", "tf", "tg", "th", "tj", "tk", "tl", "tm", "tn", "to",
        "tr", "tt", "tv", "tw", "tz", "ua", "ug", "um", "us", "uy", "uz", "va", "vc", "ve", "vg", "vi",
        "vn", "vu", "wf", "ws", "ye", "yt", "za", "zm", "zw",
    };

    static List<T> NewList<T>(int count, Func<T> make)
    {
        List<T> list = new List<T>();
        for (int i = 0; i < count; i++)
        {
            list.Add(make());
        }
        return list;
    }

    /// <summary>
    /// Gold, cubes, lives, progress, items, settings, timers and flags under "UserData", and the
    /// per-stage map data under "MapData".
    /// </summary>
    public static void SaveUserData()
    {
        ChangeCulture();
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        json.AddField("GoldCount", s_goldCount);
        json.AddField("CubeCount", s_cubeCount);
        json.AddField("LifeCount", s_lifeCount);
        json.AddField("HighLevel", s_highLevel);
        json.AddField("ItemHead", ItemsToJson(s_itemHead));
        json.AddField("ItemBody", ItemsToJson(s_itemBody));
        json.AddField("ItemStick", ItemsToJson(s_itemStick));
        json.AddField("HeadIndex", s_headIndex);
        json.AddField("BodyIndex", s_bodyIndex);
        json.AddField("StickIndex", s_stickIndex);
        json.AddField("CharacterPosY", s_curCharacterPosY);
        json.AddField("InfiniteCount", s_infiniteCount);
        json.AddField("PvpRank", s_myPvpRank);
        json.AddField("PvpPercent", s_myPvpPercent);
        json.AddField("Language", s_language);
        json.AddField("LanguageIndex", s_languageIndex);
        json.AddField("IsShadow", s_isShadow);
        json.AddField("IsNoAds", s_isNoAds);
        json.AddField("DrillerClickCount", s_drillerClickCount);
        json.AddField("IsDrillerAdsWatched", s_isDrillerAdsWatched);
        // Seconds since 1970 pass 2^24, so longs are kept as text to stay exact.
        json.AddField("GiftTime", s_giftTime.ToString(CultureInfo.InvariantCulture));
        json.AddField("PlayCount", s_playCount);
        json.AddField("PlayTime", s_playTime.ToString(CultureInfo.InvariantCulture));
        json.AddField("IsPlayedIntro", s_isPlayedIntro);
        json.AddField("IsShowInfFinger", s_isShowInfFinger);
        json.AddField("IsShowPvpFinger", s_isShowPvpFinger);
        SetRecord("UserData", json);

        // 맵 정보: 인덱스별 메달과 플레이 횟수 (MapInfo 에는 클리어 여부를 읽는 함수가 없다).
        JSONObject maps = new JSONObject(JSONObject.Type.OBJECT);
        for (int i = 0; i < s_mapData.Count; i++)
        {
            JSONObject map = new JSONObject(JSONObject.Type.OBJECT);
            map.AddField("Medal", s_mapData[i].GetMedalIndex());
            map.AddField("Count", s_mapData[i].GetPlayCount());
            maps.AddField(i.ToString(), map);
        }
        SetRecord("MapData", maps);
    }

    /// <summary>
    /// The claimed flag of each achievement row, under "AchieveData".
    /// </summary>
    public static void SaveAchieveData()
    {
        ChangeCulture();
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        for (int i = 0; i < s_achieveData.Count; i++)
        {
            json.AddField(i.ToString(), s_achieveData[i]);
        }
        SetRecord("AchieveData", json);
    }

    /// <summary>
    /// Every field of each hard rank's entry, under "ThemeOpenData".
    /// </summary>
    public static void SaveThemeOpenData()
    {
        ChangeCulture();
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        for (int i = 0; i < s_themeOpenData.Count; i++)
        {
            ThemeOpenInfo info = s_themeOpenData[i];
            JSONObject theme = new JSONObject(JSONObject.Type.OBJECT);
            theme.AddField("IsOpen", info.GetIsOpen());
            theme.AddField("Medal", info.GetMedalIndex());
            theme.AddField("Count", info.GetPlayCount());
            theme.AddField("IsPlayHard", info.GetIsPlayHard());
            theme.AddField("IsUseCoin", info.GetIsUseCoin());
            theme.AddField("IsShowAds", info.GetIsShowAds());
            json.AddField(i.ToString(), theme);
        }
        SetRecord("ThemeOpenData", json);
    }

    /// <summary>
    /// Reads all four records; a missing key or field keeps the current value.
    /// </summary>
    public static void LoadUserData()
    {
        ChangeCulture();
        JSONObject json = GetRecord("UserData");
        if (json != null)
        {
            s_goldCount = ReadInt(json, "GoldCount", s_goldCount);
            s_cubeCount = ReadInt(json, "CubeCount", s_cubeCount);
            s_lifeCount = ReadInt(json, "LifeCount", s_lifeCount);
            s_highLevel = ReadInt(json, "HighLevel", s_highLevel);
            s_itemHead = ReadItems(json, "ItemHead", s_itemHead);
            s_itemBody = ReadItems(json, "ItemBody", s_itemBody);
            s_itemStick = ReadItems(json, "ItemStick", s_itemStick);
            s_headIndex = ReadInt(json, "HeadIndex", s_headIndex);
            s_bodyIndex = ReadInt(json, "BodyIndex", s_bodyIndex);
            s_stickIndex = ReadInt(json, "StickIndex", s_stickIndex);
            if (Has(json, "CharacterPosY")) s_curCharacterPosY = json["CharacterPosY"].n;
            s_infiniteCount = ReadInt(json, "InfiniteCount", s_infiniteCount);
            s_myPvpRank = ReadInt(json, "PvpRank", s_myPvpRank);
            s_myPvpPercent = ReadInt(json, "PvpPercent", s_myPvpPercent);
            if (Has(json, "Language")) s_language = json["Language"].str;
            s_languageIndex = ReadInt(json, "LanguageIndex", s_languageIndex);
            s_isShadow = ReadBool(json, "IsShadow", s_isShadow);
            s_isNoAds = ReadBool(json, "IsNoAds", s_isNoAds);
            s_drillerClickCount = ReadInt(json, "DrillerClickCount", s_drillerClickCount);
            s_isDrillerAdsWatched = ReadBool(json, "IsDrillerAdsWatched", s_isDrillerAdsWatched);
            if (Has(json, "GiftTime")) s_giftTime = long.Parse(json["GiftTime"].str, CultureInfo.InvariantCulture);
            s_playCount = ReadInt(json, "PlayCount", s_playCount);
            if (Has(json, "PlayTime")) s_playTime = long.Parse(json["PlayTime"].str, CultureInfo.InvariantCulture);
            s_isPlayedIntro = ReadBool(json, "IsPlayedIntro", s_isPlayedIntro);
            s_isShowInfFinger = ReadBool(json, "IsShowInfFinger", s_isShowInfFinger);
            s_isShowPvpFinger = ReadBool(json, "IsShowPvpFinger", s_isShowPvpFinger);
        }

        JSONObject maps = GetRecord("MapData");
        if (maps != null)
        {
            for (int i = 0; i < s_mapData.Count; i++)
            {
                string key = i.ToString();
                if (Has(maps, key))
                {
                    int medal = ReadInt(maps[key], "Medal", s_mapData[i].GetMedalIndex());
                    int count = ReadInt(maps[key], "Count", s_mapData[i].GetPlayCount());
                    // A stage with a medal has been cleared; -1 means no medal yet.
                    s_mapData[i].SetData(medal >= 0, medal, count);
                }
            }
        }

        JSONObject achieves = GetRecord("AchieveData");
        if (achieves != null)
        {
            for (int i = 0; i < s_achieveData.Count; i++)
            {
                s_achieveData[i] = ReadBool(achieves, i.ToString(), s_achieveData[i]);
            }
        }

        JSONObject themes = GetRecord("ThemeOpenData");
        if (themes != null)
        {
            for (int i = 0; i < s_themeOpenData.Count; i++)
            {
                string key = i.ToString();
                if (Has(themes, key))
                {
                    JSONObject t = themes[key];
                    ThemeOpenInfo info = s_themeOpenData[i];
                    info.SetData(ReadBool(t, "IsOpen", info.GetIsOpen()), ReadInt(t, "Medal", info.GetMedalIndex()),
                        ReadInt(t, "Count", info.GetPlayCount()), ReadBool(t, "IsPlayHard", info.GetIsPlayHard()),
                        ReadBool(t, "IsUseCoin", info.GetIsUseCoin()), ReadBool(t, "IsShowAds", info.GetIsShowAds()));
                }
            }
        }
    }

    static void SetRecord(string key, JSONObject json)
    {
        PlayerPrefs.SetString(key, DGMisc.EncodeBase64(json.Print(false)));
        PlayerPrefs.Save();
    }

    // null when the key was never saved.
    static JSONObject GetRecord(string key)
    {
        string base64 = PlayerPrefs.GetString(key, string.Empty);
        if (base64 == string.Empty)
        {
            return null;
        }
        JSONObject json = new JSONObject(DGMisc.DecodeBase64(base64));
        return json.IsNull ? null : json;
    }

    static bool Has(JSONObject json, string key)
    {
        return json[key] != null && !json[key].IsNull;
    }

    static int ReadInt(JSONObject json, string key, int value)
    {
        return Has(json, key) ? (int)json[key].n : value;
    }

    static bool ReadBool(JSONObject json, string key, bool value)
    {
        return Has(json, key) ? json[key].b : value;
    }

    // 보유 아이템: {"0": {"Index": 3, "Level": 2}, ...}.
    static JSONObject ItemsToJson(List<ItemLevelInfo> items)
    {
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        for (int i = 0; i < items.Count; i++)
        {
            JSONObject item = new JSONObject(JSONObject.Type.OBJECT);
            item.AddField("Index", items[i].m_index);
            item.AddField("Level", items[i].m_level);
            json.AddField(i.ToString(), item);
        }
        return json;
    }

    // A saved list replaces the current one; with no saved list the current one stays.
    static List<ItemLevelInfo> ReadItems(JSONObject json, string key, List<ItemLevelInfo> items)
    {
        if (!Has(json, key))
        {
            return items;
        }
        List<ItemLevelInfo> list = new List<ItemLevelInfo>();
        JSONObject saved = json[key];
        for (int i = 0; Has(saved, i.ToString()); i++)
        {
            JSONObject item = saved[i.ToString()];
            list.Add(new ItemLevelInfo(ReadInt(item, "Index", 0), ReadInt(item, "Level", 1)));
        }
        return list;
    }

    /// <summary>
    /// Unix time in seconds.
    /// </summary>
    public static long NowTime()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    /// <summary>
    /// The device's local date and time (callers read the calendar day).
    /// </summary>
    public static DateTime NowDate()
    {
        return DateTime.Now;
    }

    /// <summary>
    /// An opaque colour from "RRGGBB".
    /// </summary>
    public static Color HexToColor(string hex)
    {
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        return new Color(r / 255f, g / 255f, b / 255f);
    }

    /// <summary>
    /// A new list with the same entries in random order (Fisher-Yates).
    /// </summary>
    public static List<T> ShuffleList<T>(List<T> list)
    {
        List<T> result = new List<T>(list);
        for (int i = result.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T temp = result[i];
            result[i] = result[j];
            result[j] = temp;
        }
        return result;
    }

    /// <summary>
    /// Fixes number and text formats to en-US whatever the device's culture, so "N0" gives
    /// "12,345" and saved numbers use '.' decimals.
    /// </summary>
    public static void ChangeCulture()
    {
        CultureInfo culture = new CultureInfo("en-US");
        CultureInfo.CurrentCulture = culture;
        CultureInfo.CurrentUICulture = culture;
        CultureInfo.DefaultThreadCurrentCulture = culture;
        CultureInfo.DefaultThreadCurrentUICulture = culture;
    }

    /* 게임센터 로그인 취소 여부 */
    public static void SetIsCanceledLoginGameCenter()
    {
        PlayerPrefs.SetInt("IsCanceledLoginGameCenter", 1);
        PlayerPrefs.Save();
    }

    public static void UnSetIsCanceledLoginGameCenter()
    {
        PlayerPrefs.SetInt("IsCanceledLoginGameCenter", 0);
        PlayerPrefs.Save();
    }

    /* 한 번만 뜨는 팝업 */

    // True once, on the first call with stage at or past atStage; the mark is saved at once.
    static bool FireOnce(string key, int stage, int atStage)
    {
        if (stage < atStage || PlayerPrefs.GetInt(key, 0) == 1)
        {
            return false;
        }
        PlayerPrefs.SetInt(key, 1);
        PlayerPrefs.Save();
        return true;
    }

    // A rate prompt fires only while the player has not rated.
    static bool FireReviewOnce(string key, int stage, int atStage)
    {
        return PlayerPrefs.GetInt("IsRatedPop", 0) != 1 && FireOnce(key, stage, atStage);
    }

    /// <summary>
    /// First rate prompt, at stage 10.
    /// </summary>
    public static bool IsShowReviewPop1(int stage)
    {
        return FireReviewOnce("IsShowReviewPop1", stage, REVIEW_POP1_STAGE);
    }

    /// <summary>
    /// Second rate prompt, at stage 40.
    /// </summary>
    public static bool IsShowReviewPop2(int stage)
    {
        return FireReviewOnce("IsShowReviewPop2", stage, REVIEW_POP2_STAGE);
    }

    /// <summary>
    /// The player chose to rate: no rate prompt shows again.
    /// </summary>
    public static void SetIsRatedPop()
    {
        PlayerPrefs.SetInt("IsRatedPop", 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Endless-mode prompt at stage 15. Its mark, "IsShowInfinitePop" = 1, is also what shows the
    /// title's endless button (TitleUI).
    /// </summary>
    public static bool IsShowInfinitePop(int stage)
    {
        if (FireOnce("IsShowInfinitePop", stage, INFINITE_POP_STAGE))
        {
            s_isShowInfiniteBtn = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Versus prompt at stage 25.
    /// </summary>
    public static bool IsShowPvpPop(int stage)
    {
        return FireOnce("IsShowPvpPop", stage, PVP_POP_STAGE);
    }
}
