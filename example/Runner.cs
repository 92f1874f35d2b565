/*
 * Drives the game from typed commands. Boot registers the scenes, loads "Main" and runs one frame;
 * Execute then splits each line into a verb and the rest, and hands it to the helper for that
 * verb, which acts on the live objects. Most helpers advance frames through EngineHost after
 * acting, so the game has reacted before the next command runs. Objects are looked up by name
 * through Find, which throws rather than returning null; Program's loop prints that error and goes
 * on to the next line.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part of a built game: it registers the scenes, loads "Main", runs frames and turns
/// typed commands into touches, clicks, physics messages and the opponent's messages.
/// </summary>
public static class Runner
{
    public static void Boot()
    {
        Scenes.Register();
        EngineHost.LoadScene("Main");
        // One frame after the load, so the scene's objects have run a frame before the first
        // command looks for them.
        EngineHost.Frame();
    }

    public static GameObject Find(string name)
    {
        // GameObject.Find sees only active objects, so an inactive popup or hidden button also
        // raises the exception below.
        GameObject go = GameObject.Find(name);
        if (go == null)
        {
            throw new ArgumentException("no active object named " + name);
        }
        return go;
    }

    // A Button is clicked and a Toggle switched; anything else is touched through EasyTouch.
    public static void Tap(string name)
    {
        GameObject go = Find(name);
        Button button = go.GetComponent<Button>();
        Toggle toggle = go.GetComponent<Toggle>();
        // An object carrying both a Button and a Toggle is treated as a Button. A disabled or
        // non-interactable control is left alone, but the closing frame still runs.
        if (button != null)
        {
            if (button.enabled && button.interactable)
            {
                button.onClick.Invoke();
            }
        }
        else if (toggle != null)
        {
            if (toggle.enabled && toggle.interactable)
            {
                // Setting isOn raises onValueChanged when the value changes, so listeners such as
                // the one Kit.Group adds run here.
                toggle.isOn = !toggle.isOn;
            }
        }
        else
        {
            Gesture gesture = new Gesture();
            gesture.pickedObject = go;
            // The touch lands at the object's screen position; with no main camera it falls back
            // to the screen origin.
            gesture.position = Camera.main != null ? (Vector2)Camera.main.WorldToScreenPoint(go.transform.position) : Vector2.zero;
            EasyTouch.RaiseTouchStart(gesture);
            // A frame between start and up lets handlers see the touch held before it is released.
            EngineHost.Frame();
            EasyTouch.RaiseTouchUp(gesture);
        }
        EngineHost.Frame();
    }

    public static void Drag(Vector3 from, Vector3 to)
    {
        // Example: from (0,0) to (10,0) the pressed mouse moves through x = 1, 2 … 10, one frame
        // each, and is released at (10,0): twelve frames in all.
        const int steps = 10;
        EngineHost.SetMouse(from, true);
        EngineHost.Frame();
        for (int i = 1; i <= steps; i++)
        {
            EngineHost.SetMouse(Vector3.Lerp(from, to, i / (float)steps), true);
            EngineHost.Frame();
        }
        EngineHost.SetMouse(to, false);
        EngineHost.Frame();
    }

    // What Unity's physics would report: NAME is told about OTHER.
    public static void Hit(string name, string other, string message = "OnTriggerEnter")
    {
        GameObject target = Find(name);
        GameObject source = Find(other);
        // OnCollision messages get a Collision built from the other object and its position; any
        // other message gets the other object's Collider.
        object arg = message.StartsWith("OnCollision")
            ? new Collision(source, source.transform.position)
            : (object)source.GetComponent<Collider>();
        target.SendMessage(message, arg);
        EngineHost.Frame();
    }

    // Frames for that long; replies to requests in flight arrive meanwhile.
    public static void Wait(float seconds)
    {
        // The condition never holds, so RunUntil frames for the full time given.
        EngineHost.RunUntil(() => false, seconds);
    }

    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("[" + EngineHost.activeScene + "]");
        // FindObjectsOfType skips inactive objects, so texts inside hidden popups are not listed.
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            sb.AppendLine(text.name + ": " + text.text);
        }
        return sb.ToString();
    }

    // Runs one command line; false when the line asks to quit.
    public static bool Execute(string line, TextWriter output)
    {
        // The line is split only at its first space, so the name in "tap My Button" stays whole. A
        // blank line gives an empty verb and is skipped.
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "":
                return true;
            case "tap":
                Tap(rest);
                break;
            case "drag":
                // Four numbers are read: from x, from y, to x, to y. The invariant culture makes
                // the dot the decimal point whatever the machine's locale.
                float[] p = Array.ConvertAll(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries), s => float.Parse(s, CultureInfo.InvariantCulture));
                Drag(new Vector3(p[0], p[1], 0f), new Vector3(p[2], p[3], 0f));
                break;
            case "hit":
                string[] names = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                // The message is optional; without a third word the target gets OnTriggerEnter.
                Hit(names[0], names[1], names.Length > 2 ? names[2] : "OnTriggerEnter");
                break;
            case "opponent":
                Match.Deliver(rest);
                break;
            case "invite":
                // Any word other than "auto", or none, sends an invitation that is not
                // auto-accepted.
                Match.Invite(rest == "auto");
                break;
            case "join":
                Match.Join();
                break;
            case "leave":
                Match.Leave();
                break;
            case "wait":
                Wait(float.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "show":
                output.Write(Show());
                break;
            case "quit":
                // False stops Program's read loop, which then sends OnApplicationQuit and saves
                // PlayerPrefs.
                return false;
            default:
                output.WriteLine("unknown command: " + words[0]);
                break;
        }
        return true;
    }
}
