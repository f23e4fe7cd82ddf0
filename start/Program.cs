// The host's part: what the Unity player does. Starts the game at the Logo scene, runs frames in real
// time at 30 a second and, between frames, the typed commands a player uses (see README).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

/// <summary>
/// All state lives in EngineHost and Scenes. Setup must run before Frames, Find, Tap, Type or Show,
/// because it resets the engine and loads the first scene.
/// </summary>
public static class Host
{
    /// <summary>
    /// One frame is about 33.3 ms of game time. Frames and Main both advance the game by this step,
    /// and Main also paces real time to it.
    /// </summary>
    public const float FrameTime = 1f / 30f;

    public static void Setup(string serverUrl, string dataDir)
    {
        // ServerUrl and DataPath are set before Reset and LoadScene, so the Logo builder reads the
        // new URL when the scene is built.
        Scenes.ServerUrl = serverUrl;
        EngineHost.DataPath = dataDir;
        EngineHost.Reset();
        // Scenes must be registered before LoadScene can find "Logo" by name.
        Scenes.Register();
        EngineHost.LoadScene("Logo");
    }

    /// <summary>
    /// Runs frames back to back with no real-time pacing, which suits scripted stepping.
    /// </summary>
    public static void Frames(float seconds)
    {
        // Seconds become a whole number of frames: 1 s gives 30 frames, 0.05 s gives 1.5 and
        // rounds to 2, and 0.01 s gives 0.3 and rounds to 0.
        for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
            EngineHost.RunFrame(FrameTime);
    }

    // PATH is names from a scene root joined by '/'; Name[2] is the third sibling of that name.
    public static GameObject Find(string path)
    {
        // The search starts at the scene roots and descends one level for each path part, so every
        // part must name a direct child of the previous match.
        IEnumerable<GameObject> level = EngineHost.Roots();
        GameObject found = null;
        foreach (string part in path.Split('/'))
        {
            string name = part;
            int index = 0;
            // A suffix counts only when something comes before the bracket and its contents parse
            // as an int. For "A[2]", bracket is 1, the substring is "2", the name becomes "A" and
            // index becomes 2. For "[2]" or "A[x]", the whole part is the name and index stays 0,
            // because TryParse leaves 0 on failure.
            int bracket = part.LastIndexOf('[');
            if (bracket > 0 && part.EndsWith("]") && int.TryParse(part.Substring(bracket + 1, part.Length - bracket - 2), out index))
                name = part.Substring(0, bracket);
            // Inactive objects count too, so "A[2]" is the third sibling named A in child order,
            // whether or not it is active.
            found = level.Where(o => o.name == name).Skip(index).FirstOrDefault();
            // A missing step anywhere ends the search with null, rather than falling back to a
            // partial match.
            if (found == null)
                return null;
            level = Children(found);
        }
        return found;
    }

    /// <summary>
    /// Yields the direct children lazily in transform order. Walk snapshots each level with ToList
    /// before it visits it.
    /// </summary>
    static IEnumerable<GameObject> Children(GameObject parent)
    {
        for (int i = 0; i < parent.transform.childCount; i++)
            yield return parent.transform.GetChild(i).gameObject;
    }

    /// <summary>
    /// Returns false both when nothing is found and when the object has no UIButton, so callers
    /// can't tell the two apart.
    /// </summary>
    public static bool Tap(string path)
    {
        GameObject target = Find(path);
        UIButton button = target == null ? null : target.GetComponent<UIButton>();
        if (button == null)
            return false;
        // Press, click and release run in this order, as a real touch would. On an HDButton this
        // shrinks the button and then restores it within the same call.
        button.OnPress(true);
        button.OnClick();
        button.OnPress(false);
        return true;
    }

    public static bool Type(string path, string text)
    {
        GameObject target = Find(path);
        UILabel label = target == null ? null : target.GetComponent<UILabel>();
        if (label == null)
            return false;
        // Sets the label text directly, so nothing that reacts to typed input runs.
        label.text = text;
        return true;
    }

    // Every active UILabel (path and text) and UISprite (path and sprite name) under path.
    public static List<string> Show(string path = null)
    {
        // Each line is "path  \"text\"" for a label or "path  [sprite]" for a sprite. An object
        // with both gives two lines.
        var lines = new List<string>();
        // A null or empty path lists every scene root. A path that finds nothing gives an empty
        // list.
        if (string.IsNullOrEmpty(path))
            Walk(EngineHost.Roots(), "", lines);
        else if (Find(path) != null)
            Walk(new[] { Find(path) }, path.Contains('/') ? path.Substring(0, path.LastIndexOf('/') + 1) : "", lines, path);
        return lines;
    }

    static void Walk(IEnumerable<GameObject> level, string prefix, List<string> lines, string single = null)
    {
        // Names are counted per level, and the count rises before the active check, so the [n]
        // suffixes match the indexing in Find even when inactive siblings are skipped.
        var seen = new Dictionary<string, int>();
        foreach (GameObject go in level.ToList())
        {
            int index;
            seen.TryGetValue(go.name, out index);
            seen[go.name] = index + 1;
            // An inactive object is skipped together with its whole subtree.
            if (!go.activeSelf)
                continue;
            // single applies only to the object that Show was called with, so its printed path is
            // exactly the path given, including any [n]. Its children are built from prefix and
            // name.
            string path = single ?? prefix + go.name + (index > 0 ? "[" + index + "]" : "");
            UILabel label = go.GetComponent<UILabel>();
            if (label != null && label.enabled)
                lines.Add(path + "  \"" + label.text + "\"");
            UISprite sprite = go.GetComponent<UISprite>();
            if (sprite != null && sprite.enabled)
                lines.Add(path + "  [" + sprite.spriteName + "]");
            // Children get this path plus "/" as their prefix, for example "Main/Hud/" for the
            // children of Hud.
            Walk(Children(go), path + "/", lines);
        }
    }

    static void Print(string line)
    {
        Console.WriteLine(line);
    }

    public static void Main(string[] args)
    {
        // These defaults match Scenes.ServerUrl and the GameServer's default port.
        string server = "http://127.0.0.1:8400/";
        string data = "save";
        // Flags are read in pairs. A flag in the last position has no value and is ignored, and
        // unknown words are skipped.
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--server") server = args[++i];
            else if (args[i] == "--data") data = args[++i];
        }
        Setup(server, data);

        // A background thread reads the console into a queue, so a blocking ReadLine never stalls
        // the frame loop and never keeps the process alive.
        var input = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                input.Add(line);
            // At the end of input, Main returns once the queue is drained (see the IsCompleted
            // check).
            input.CompleteAdding();
        }) { IsBackground = true }.Start();

        var clock = System.Diagnostics.Stopwatch.StartNew();
        long frame = 0;
        // waitUntil is measured in game time (Time.time), so "wait" counts frames run, not
        // wall-clock time.
        float waitUntil = 0;
        // Maps each held key to the game time at which it is released.
        var release = new Dictionary<KeyCode, float>();
        while (!EngineHost.QuitRequested)
        {
            // Every queued command runs before the next frame unless a wait is pending. After
            // "wait 2", later commands stay queued until Time.time has moved 2 s past the moment
            // of the wait.
            while (Time.time >= waitUntil && !EngineHost.QuitRequested)
            {
                string command;
                if (!input.TryTake(out command))
                {
                    if (input.IsCompleted)
                        return;
                    break;
                }
                // RemoveEmptyEntries collapses runs of spaces, so "type" text is rejoined with
                // single spaces.
                string[] words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                try
                {
                    switch (words[0])
                    {
                        case "tap":
                            if (!Tap(words[1])) Print("no button at " + words[1]);
                            break;
                        case "type":
                            if (!Type(words[1], string.Join(" ", words.Skip(2)))) Print("no label at " + words[1]);
                            break;
                        case "key":
                        case "hold":
                            // "key" uses 0 seconds, so the key is released after the next frame,
                            // once Time.time has passed its stamp. For "hold", the last word is
                            // the duration: "hold Space 2" keeps Space down for 2 s, about 60
                            // frames.
                            float seconds = words[0] == "key" ? 0 : float.Parse(words[words.Length - 1], CultureInfo.InvariantCulture);
                            // "key" takes every word after the command, and "hold" takes all but
                            // the final duration.
                            foreach (string name in words.Skip(1).Take(words.Length - (words[0] == "key" ? 1 : 2)))
                            {
                                // An unknown key name throws ArgumentException. Keys named earlier
                                // in the same command are already pressed and are released on
                                // their schedule.
                                var key = (KeyCode)Enum.Parse(typeof(KeyCode), name);
                                EngineHost.SetKey(key, true);
                                release[key] = Time.time + seconds;
                            }
                            break;
                        case "send":
                            // With fewer than three words, words[2] throws and the command is
                            // reported as bad. Any word after the fourth is dropped.
                            GameObject target = Find(words[1]);
                            if (target == null) Print("nothing at " + words[1]);
                            else if (words.Length > 3) target.SendMessage(words[2], words[3]);
                            else target.SendMessage(words[2]);
                            break;
                        case "wait":
                            waitUntil = Time.time + float.Parse(words[1], CultureInfo.InvariantCulture);
                            break;
                        case "show":
                            Show(words.Length > 1 ? words[1] : null).ForEach(Print);
                            break;
                        case "quit":
                            return;
                        default:
                            Print("unknown command: " + words[0]);
                            break;
                    }
                }
                catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
                {
                    // Only these three exception types are reported, which covers missing words,
                    // bad numbers and unknown enum names. Any other exception ends the program.
                    Print("bad command: " + command);
                }
            }

            EngineHost.RunFrame(FrameTime);
            // The keys are copied with ToList before any are removed, because removing entries
            // while enumerating the dictionary would throw.
            foreach (var key in release.Where(k => k.Value <= Time.time).Select(k => k.Key).ToList())
            {
                EngineHost.SetKey(key, false);
                release.Remove(key);
            }
            frame++;
            // Frame n is due at n × 33.3 ms of real time. At frame 30 the target is 1000 ms, so
            // with 950 ms elapsed the loop sleeps 50 ms. When the loop is behind, it skips the
            // sleep and runs frames back to back to catch up.
            int sleep = (int)(frame * 1000 * FrameTime - clock.ElapsedMilliseconds);
            if (sleep > 0)
                Thread.Sleep(sleep);
        }
    }
}
