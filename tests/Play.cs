// Test helpers: every test starts a fresh world through the start's own setup and scene builders,
// with a fixed Random seed and a fresh PlayerPrefs folder, and taps through the `tap` command's path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    // Nothing listens here, so the title's sign-in request fails quickly unless a test starts the server.
    public const string NoServer = "http://127.0.0.1:9/";

    public static string NewDataDir()
    {
        return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    }

    public static string Start(string server = NoServer, string dataDir = null, int seed = 1)
    {
        dataDir = dataDir ?? NewDataDir();
        UnityEngine.Random.InitState(seed);
        IAP.Purchaser.Instance.TestAnswerPaid = false;
        Host.Setup(server, dataDir);
        return dataDir;
    }

    // From the logo through the title's loading to the battle, as a player taps in.
    public static string ToMain(string server = NoServer, string dataDir = null, int seed = 1)
    {
        dataDir = Start(server, dataDir, seed);
        Frames(7);
        Tap("Title/TouchButton");
        Frames(0.1f);
        return dataDir;
    }

    // The server stand-in, in process, with the coupon table copied beside the tests.
    public static GameServer Server(int port)
    {
        var server = new GameServer(port, Path.Combine(AppContext.BaseDirectory, "coupons.txt"));
        server.Start();
        return server;
    }

    // Runs body with the Debug.Log/OpenURL lines collected.
    public static List<string> Logged(Action body)
    {
        var lines = new List<string>();
        Action<string> old = EngineHost.Log;
        EngineHost.Log = s => { lines.Add(s); old(s); };
        try { body(); }
        finally { EngineHost.Log = old; }
        return lines;
    }

    public static void Frames(float seconds)
    {
        Host.Frames(seconds);
    }

    public static void Tap(string path)
    {
        Assert.True(Host.Tap(path), "no button at " + path);
    }

    public static GameObject Find(string path)
    {
        GameObject found = Host.Find(path);
        Assert.True(found != null, "nothing at " + path);
        return found;
    }

    public static string Text(string path)
    {
        return Find(path).GetComponent<UILabel>().text;
    }

    public static DataManager Data
    {
        get { return DataManager.GetInstance(); }
    }

    public static DataManager.UserInfo User
    {
        get { return DataManager.GetInstance().GetUserInfo(); }
    }

    // The toasts on screen now (a toast stays about two seconds), oldest first.
    public static string[] Toasts()
    {
        return EngineHost.Roots().SelectMany(r => r.GetComponentsInChildren<ToastPopup>()).Select(t => t.TextLabel.text).ToArray();
    }

    public static void NoErrors()
    {
        Assert.Empty(EngineHost.Errors);
    }
}
