using System;
using System.Collections.Generic;

/// <summary>
/// Fixed game settings: share text, leaderboard id, store key and packs, and the leaderboard server.
/// </summary>
public static class Define
{
    public const string _shareText = "Can you beat my golf shot? Try it!";

    // Play Games leaderboard of the endless mode.
    public const string _leaderBoardId = "leaderboard_infinite";

    // 실제 키 없음: 대체 스토어의 영수증 검증기는 이 키로 아무것도 검증하지 못하고 거절한다.
    public const string GooglePubkey = "NO-KEY";

    // 상점 골드 팩: UnityIap 가 이 productID 로 상품을 등록한다 (모두 소모성).
    public static List<ShopProductId> SHOP_GOLD_IDS = new List<ShopProductId>
    {
        new ShopProductId("gold_pack_1", 1000),
        new ShopProductId("gold_pack_2", 5500),
        new ShopProductId("gold_pack_3", 12000),
    };

    // 상점 큐브 팩.
    public static List<ShopProductId> SHOP_CUBE_IDS = new List<ShopProductId>
    {
        new ShopProductId("cube_pack_1", 10),
        new ShopProductId("cube_pack_2", 55),
        new ShopProductId("cube_pack_3", 120),
    };

    // Leaderboard server (the stand-in on this machine); env var GAME_SERVER overrides it, and tests
    // may set it to their own port.
    public static string SERVER = string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER"))
        ? "http://127.0.0.1:8580" : Environment.GetEnvironmentVariable("GAME_SERVER");
}
