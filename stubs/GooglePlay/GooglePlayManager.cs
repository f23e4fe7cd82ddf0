// Stand-in for Android Native Plugin's GooglePlayManager and GooglePlayResult: a local leaderboard
// service. Submitted scores (best per board) are what the next LoadLeaderBoards makes visible.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SA.Common.Pattern;

public class GooglePlayManager : Singleton<GooglePlayManager>
{
    public static event Action<GooglePlayResult> ActionLeaderboardsLoaded;

    readonly Dictionary<string, GPLeaderBoard> boards = new Dictionary<string, GPLeaderBoard>();

    public void SubmitScoreById(string leaderboardId, long score)
    {
        GetLeaderBoard(leaderboardId).Submit(score);
        Debug.Log("GooglePlayManager: score " + score + " submitted to " + leaderboardId);
    }

    // Answers on the next frame, as the service does (DataManager marks the refresh as
    // running only after this call returns).
    public void LoadLeaderBoards()
    {
        StartCoroutine(LoadLeaderBoardsCo());
    }

    IEnumerator LoadLeaderBoardsCo()
    {
        yield return null;
        foreach (GPLeaderBoard board in boards.Values)
            board.Load();
        if (ActionLeaderboardsLoaded != null)
            ActionLeaderboardsLoaded(new GooglePlayResult(true));
    }

    public GPLeaderBoard GetLeaderBoard(string leaderboardId)
    {
        GPLeaderBoard board;
        if (!boards.TryGetValue(leaderboardId, out board))
        {
            board = new GPLeaderBoard();
            boards.Add(leaderboardId, board);
        }
        return board;
    }

    public void ShowLeaderBoardsUI()
    {
        Debug.Log("GooglePlayManager: leaderboards screen");
    }

    public void ShowAchievementsUI()
    {
        Debug.Log("GooglePlayManager: achievements screen");
    }
}

public class GooglePlayResult
{
    public GooglePlayResult(bool isSucceeded)
    {
        IsSucceeded = isSucceeded;
    }

    public bool IsSucceeded { get; private set; }
}
