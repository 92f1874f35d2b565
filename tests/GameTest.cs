using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a fresh install: its own saved-data file holding the defaults, the
/// static state back at its defaults, and its own leaderboard server stand-in that
/// Define.SERVER points at. Runner.Boot() then starts the game as the example does.
/// </summary>
public abstract class GameTest : IDisposable
{
    static string s_defaultPrefs;
    static Dictionary<FieldInfo, object> s_defaultFields;

    protected readonly LeaderboardServer.Server m_server = new LeaderboardServer.Server(0);
    protected readonly string m_folder = Directory.CreateTempSubdirectory("game-test").FullName;

    protected GameTest()
    {
        if (s_defaultPrefs == null)
        {
            s_defaultFields = new Dictionary<FieldInfo, object>();
            foreach (Type type in new[] { typeof(Static), typeof(MultiStatic) })
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!field.IsLiteral && !field.IsInitOnly && (field.FieldType.IsPrimitive || field.FieldType == typeof(string)))
                    {
                        s_defaultFields[field] = field.GetValue(null);
                    }
                }
            }
            EngineHost.prefsPath = Path.Combine(m_folder, "defaults.json");
            Static.SaveUserData();
            Static.SaveAchieveData();
            Static.SaveThemeOpenData();
            MultiStatic.SaveUserData();
            s_defaultPrefs = File.ReadAllText(EngineHost.prefsPath);
        }
        Restart(Path.Combine(m_folder, "prefs.json"));
        m_server.Start();
        Define.SERVER = "http://127.0.0.1:" + m_server.Port;
    }

    // A new process on this saved-data file: the static state back at its defaults, then loaded.
    protected static void Restart(string path = null)
    {
        path = path ?? EngineHost.prefsPath;
        EngineHost.prefsPath = path + ".defaults";
        File.WriteAllText(EngineHost.prefsPath, s_defaultPrefs);
        EngineHost.Reset();
        foreach (KeyValuePair<FieldInfo, object> field in s_defaultFields)
        {
            field.Key.SetValue(null, field.Value);
        }
        // UnityIap keeps its store in static fields; a new process starts without one.
        foreach (string field in new[] { "m_StoreController", "m_StoreExtensionProvider" })
        {
            typeof(UnityIap).GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }
        Static.LoadUserData();
        MultiStatic.LoadUserData();
        EngineHost.prefsPath = path;
        Static.LoadUserData();
        MultiStatic.LoadUserData();
    }

    // What a device reports to the leaderboard server: PATH under /pcg/, the JSON record.
    protected static void Report(string path, string json)
    {
        string info = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
        using (HttpClient client = new HttpClient())
        {
            FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string> { { "leaderboard_info", info } });
            client.PostAsync(Define.SERVER + "/pcg/" + path, form).Result.EnsureSuccessStatusCode();
        }
    }

    protected static string Text(string name)
    {
        return Runner.Find(name).GetComponent<Text>().text;
    }

    protected static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    public void Dispose()
    {
        EngineHost.Reset();
        m_server.Stop();
        Directory.Delete(m_folder, true);
    }
}
