// Stand-in for Android Native Plugin's GPLeaderBoard, GPScore, GPBoardTimeSpan and GPCollectionType.
// The local player is the only one on a board: with a loaded score it is rank 1, without one rank 0.
// CurrentPlayerScoreLoaded is true once LoadLeaderBoards has run after a score was submitted
// (UpgradePopup reads a rank only when it is true).
public enum GPBoardTimeSpan
{
    ALL_TIME
}

public enum GPCollectionType
{
    GLOBAL
}

public class GPScore
{
    public GPScore(int rank)
    {
        Rank = rank;
    }

    public int Rank { get; private set; }
}

public class GPLeaderBoard
{
    bool hasScore;
    long bestScore;
    bool loaded;

    public bool CurrentPlayerScoreLoaded
    {
        get { return loaded; }
    }

    // One board for every time span and collection: only the player's own score is kept.
    public GPScore GetCurrentPlayerScore(GPBoardTimeSpan timeSpan, GPCollectionType collection)
    {
        return new GPScore(loaded ? 1 : 0);
    }

    internal void Submit(long score)
    {
        if (!hasScore || score > bestScore)
            bestScore = score;
        hasScore = true;
    }

    internal void Load()
    {
        loaded = hasScore;
    }
}
