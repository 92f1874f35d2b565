/*
 * Sends player scores to a game server and reads leaderboards back from it. Each method puts its
 * arguments into a JSON object, Base64-encodes its unformatted text into the single form field
 * "leaderboard_info", and posts it to a path under Define.SERVER through DGWWW, passing 10f along.
 * The two report methods leave the reply unhandled. The four load methods accept a reply only if
 * it arrived without error, parses to JSON, and carries result_packet with a status of exactly 0;
 * every other case calls error instead. Numbers in replies come as strings read with int.Parse,
 * and absent personal fields become 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one leaderboard row; the infinite leaderboard fills only id, name, countryCode and score,
/// so win, lose, winRate and percent stay 0 there.
/// </summary>
public class PlayerScoreData {
	public string id;
	public string name;
	public string countryCode;
	public int score;
	public int win;
	public int lose;
	public int winRate;
	public int percent;
}

/// <summary>
/// Keeps no per-request state in fields; each request's result and error callbacks live in its own
/// closure.
/// </summary>
public class WebManager : MonoBehaviour
{
	/// <summary>
	/// Public, so other code can set or clear it; the Instance getter only fills it when it is
	/// null.
	/// </summary>
	public static WebManager _instance = null;
	public static WebManager Instance {
		get {
			// A MonoBehaviour made with new is no live object, so the scene's one is found, or one
			// is added to a new GameObject.
			if (_instance == null) {
				_instance = FindObjectOfType<WebManager> ();
			}
			// Reached only when the scene holds no WebManager, so later calls return the object
			// created the first time.
			if (_instance == null) {
				_instance = new GameObject ("WebManager").AddComponent<WebManager> ();
			}

			return _instance;
		}
	}

	/// <summary>
	/// Posts id, name, country_code and score to save_infinite_leaderboard; the empty reply handler
	/// means neither success nor failure reaches the caller.
	/// </summary>
	public void ReportInfiniteScore (string id, string name, string countryCode, int score) {
		WWWForm form = new WWWForm ();
		JSONObject request = new JSONObject (JSONObject.Type.OBJECT);
		request.AddField ("id", id);
		request.AddField ("name", name);
		request.AddField ("country_code", countryCode);
		request.AddField ("score", score);
		// The whole JSON string is encoded, so the server receives one opaque field rather than
		// separate form values.
		string encoded = DGMisc.EncodeBase64 (request.Print(false));
		form.AddField ("leaderboard_info", encoded);
		DGSingleton<DGWWW>.Instance.POST (Define.SERVER + "/pcg/save_infinite_leaderboard", form, (response) => {
		}, 10f);
	}

	/// <summary>
	/// Same envelope as ReportInfiniteScore, but sends win and lose counts instead of a score and
	/// posts to save_pvp_leaderboard; no rate is worked out here.
	/// </summary>
	public void ReportPvpScore (string id, string name, string countryCode, int win, int lose) {
		WWWForm form = new WWWForm ();
		JSONObject request = new JSONObject (JSONObject.Type.OBJECT);
		request.AddField ("id", id);
		request.AddField ("name", name);
		request.AddField ("country_code", countryCode);
		request.AddField ("win", win);
		request.AddField ("lose", lose);
		string encoded = DGMisc.EncodeBase64 (request.Print(false));
		form.AddField ("leaderboard_info", encoded);
		DGSingleton<DGWWW>.Instance.POST (Define.SERVER + "/pcg/save_pvp_leaderboard", form, (response) => {
		}, 10f);
	}

	/// <summary>
	/// Sends id and limit to load_infinite_leaderboard; on success result gets the parsed rows,
	/// then the caller's rank and score.
	/// </summary>
	public void LoadInfiniteLeaderboard (string id, int limit, Action<List<PlayerScoreData>, int, int> result, Action error) {
		WWWForm form = new WWWForm ();
		JSONObject request = new JSONObject (JSONObject.Type.OBJECT);
		request.AddField("id", id);
		request.AddField("limit", limit);
		string encoded = DGMisc.EncodeBase64 (request.Print(false));
		form.AddField ("leaderboard_info", encoded);

		DGSingleton<DGWWW>.Instance.POST(Define.SERVER + "/pcg/load_infinite_leaderboard", form, (response) =>
			{
				if (response != null && response.error == null)
				{
					JSONObject json = new JSONObject(response.text);

					if (json != null && !json.IsNull) {
						if (!json["result_packet"].IsNull) {
							// Status must be present and equal 0; a status of 1, or none at all,
							// goes to error.
							if (!json["result_packet"]["status"].IsNull && json["result_packet"]["status"].n == 0) {
								List<PlayerScoreData> resultList = new List<PlayerScoreData> ();
								// A missing or non-array leaderboard_data is not an error: result
								// still runs, with an empty list.
								if (!json ["leaderboard_data"].IsNull && json ["leaderboard_data"].IsArray) {
									for (int i = 0; i < json ["leaderboard_data"].Count; i++) {
										PlayerScoreData data = new PlayerScoreData ();
										data.id = json ["leaderboard_data"] [i] ["gc_id"].str;
										data.name = json ["leaderboard_data"] [i] ["gc_name"].str;
										data.countryCode = json ["leaderboard_data"] [i] ["country_code"].str;
										// Scores arrive as JSON strings, so "120" is parsed to
										// 120.
										data.score = int.Parse ( json ["leaderboard_data"] [i] ["gc_score"].str);
										resultList.Add (data);
									}
								}

								// Without my_rank the rank stays 0, so callers see 0 where the
								// server gave no rank.
								int myRank = 0;
								if (!json ["my_rank"].IsNull) {
									myRank = int.Parse(json ["my_rank"].str);
								}
								int myScore = 0;
								if (!json ["my_score"].IsNull) {
									myScore = int.Parse(json ["my_score"].str);
								}
								result (resultList, myRank, myScore);

							} else {
								error();
							}							
						} else {
							error();
						}
					} else {
						error();
					}
					
				}
				else 
				{
					error();
				}
			},10f);
	}

	/// <summary>
	/// Fetches the caller's standing on both boards from load_my_rank and hands it over as six ints
	/// in fixed order: rank, score, pvp rank, pvp win, pvp lose, pvp percent.
	/// </summary>
	public void LoadMyRank (string id, Action<List<int>> result, Action error) {
		WWWForm form = new WWWForm ();
		JSONObject request = new JSONObject (JSONObject.Type.OBJECT);
		request.AddField("id", id);
		string encoded = DGMisc.EncodeBase64 (request.Print(false));
		form.AddField ("leaderboard_info", encoded);

		DGSingleton<DGWWW>.Instance.POST(Define.SERVER + "/pcg/load_my_rank", form, (response) =>
			{
				if (response != null && response.error == null)
				{
					JSONObject json = new JSONObject(response.text);

					if (json != null && !json.IsNull) {
						if (!json["result_packet"].IsNull) {
							if (!json["result_packet"]["status"].IsNull && json["result_packet"]["status"].n == 0) {
								int myRank = 0;
								int myScore = 0;
								int myPvpRank = 0;
								int myPvpWin = 0;
								int myPvpLose = 0;
								int myPvpPercent = 0;
								List<int> resultList = new List<int> ();
								if (!json ["my_rank"].IsNull) {
									myRank = int.Parse(json ["my_rank"].str);
								}
								// Each value is added whether or not its key was present, so the
								// list always has six entries and positions never shift; a missing
								// my_score still fills index 1 with 0.
								resultList.Add (myRank);

								if (!json ["my_score"].IsNull) {
									myScore = int.Parse(json ["my_score"].str);
								}
								resultList.Add (myScore);

								if (!json ["my_pvp_rank"].IsNull) {
									myPvpRank = int.Parse(json ["my_pvp_rank"].str);
								}
								resultList.Add (myPvpRank);

								if (!json ["my_pvp_win"].IsNull) {
									myPvpWin = int.Parse(json ["my_pvp_win"].str);
								}
								resultList.Add (myPvpWin);

								if (!json ["my_pvp_lose"].IsNull) {
									myPvpLose = int.Parse(json ["my_pvp_lose"].str);
								}
								resultList.Add (myPvpLose);

								if (!json ["my_pvp_percent"].IsNull) {
									myPvpPercent = int.Parse(json ["my_pvp_percent"].str);
								}
								resultList.Add (myPvpPercent);

								result (resultList);
							} else {
								error();
							}							
						} else {
							error();
						}
					} else {
						error();
					}

				}
				else 
				{
					error();
				}
			},10f);
	}

	/// <summary>
	/// Reads only the caller's pvp rank and percent from load_my_pvp_rank, using keys my_rank and
	/// my_percent; absent keys give 0.
	/// </summary>
	public void LoadMyPvpRank (string id, Action<int, int> result, Action error) {
		WWWForm form = new WWWForm ();
		JSONObject request = new JSONObject (JSONObject.Type.OBJECT);
		request.AddField("id", id);
		string encoded = DGMisc.EncodeBase64 (request.Print(false));
		form.AddField ("leaderboard_info", encoded);

		DGSingleton<DGWWW>.Instance.POST(Define.SERVER + "/pcg/load_my_pvp_rank", form, (response) =>
			{
				if (response != null && response.error == null)
				{
					JSONObject json = new JSONObject(response.text);

					if (json != null && !json.IsNull) {
						if (!json["result_packet"].IsNull) {
							if (!json["result_packet"]["status"].IsNull && json["result_packet"]["status"].n == 0) {
								int myRank = 0;
								if (!json ["my_rank"].IsNull) {
									myRank = int.Parse(json ["my_rank"].str);
								}

								int myPercent = 0;
								if (!json ["my_percent"].IsNull) {
									myPercent = int.Parse(json ["my_percent"].str);
								}
								result (myRank, myPercent);
							} else {
								error();
							}							
						} else {
							error();
						}
					} else {
						error();
					}

				}
				else 
				{
					error();
				}
			},10f);
	}

	/// <summary>
	/// Like LoadInfiniteLeaderboard but for pvp: rows also carry win, lose, win rate and percent,
	/// and the caller's own figures come as a second list.
	/// </summary>
	public void LoadPvpLeaderboard (string id, int limit, Action<List<PlayerScoreData>, List<int>> result, Action error) {
		WWWForm form = new WWWForm ();
		JSONObject request = new JSONObject (JSONObject.Type.OBJECT);
		request.AddField("id", id);
		request.AddField("limit", limit);
		string encoded = DGMisc.EncodeBase64 (request.Print(false));
		form.AddField ("leaderboard_info", encoded);

		DGSingleton<DGWWW>.Instance.POST(Define.SERVER + "/pcg/load_pvp_leaderboard", form, (response) =>
			{
				if (response != null && response.error == null)
				{
					JSONObject json = new JSONObject(response.text);

					if (json != null && !json.IsNull) {
						if (!json["result_packet"].IsNull) {
							if (!json["result_packet"]["status"].IsNull && json["result_packet"]["status"].n == 0) {
								List<PlayerScoreData> resultList = new List<PlayerScoreData> ();
								if (!json ["leaderboard_data"].IsNull && json ["leaderboard_data"].IsArray) {
									for (int i = 0; i < json ["leaderboard_data"].Count; i++) {
										PlayerScoreData data = new PlayerScoreData ();
										data.id = json ["leaderboard_data"] [i] ["gc_id"].str;
										data.name = json ["leaderboard_data"] [i] ["gc_name"].str;
										data.countryCode = json ["leaderboard_data"] [i] ["country_code"].str;
										data.score = int.Parse ( json ["leaderboard_data"] [i] ["gc_score"].str);
										data.win = int.Parse ( json ["leaderboard_data"] [i] ["gc_win"].str);
										data.lose = int.Parse ( json ["leaderboard_data"] [i] ["gc_lose"].str);
										data.winRate = int.Parse ( json ["leaderboard_data"] [i] ["gc_win_rate"].str);
										// This row key has no gc_ prefix, unlike the other row
										// fields.
										data.percent = int.Parse ( json ["leaderboard_data"] [i] ["percent"].str);
										resultList.Add (data);
									}
								}

								// Four ints in fixed order, rank, win, lose, percent, each 0 when
								// its key is missing; no score is included.
								List<int> myData = new List<int>();

								int myRank = 0;
								if (!json ["my_rank"].IsNull) {
									myRank = int.Parse(json ["my_rank"].str);
								}
								myData.Add (myRank);

								int myWin = 0;
								if (!json ["my_win"].IsNull) {
									myWin = int.Parse(json ["my_win"].str);
								}
								myData.Add (myWin);

								int myLose = 0;
								if (!json ["my_lose"].IsNull) {
									myLose = int.Parse(json ["my_lose"].str);
								}
								myData.Add (myLose);

								int myPercent = 0;
								if (!json ["my_percent"].IsNull) {
									myPercent = int.Parse(json ["my_percent"].str);
								}
								myData.Add (myPercent);

								result (resultList, myData);

							} else {
								error();
							}							
						} else {
							error();
						}
					} else {
						error();
					}

				}
				else 
				{
					// Reached when the request itself failed or returned an error, before any JSON
					// is read.
					error();
				}
			},10f);
	}
}
