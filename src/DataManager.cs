/*
 * Keeps the player's currencies, decoration levels, settings and game tables in one singleton and
 * converts that state to and from a binary save. Initialize creates the table objects. Then either
 * the Load* coroutines spread table processing across frames, or OnePunchLoading does it in one
 * call and restores the save with ReadDataFile. SaveDataFile and ReadDataFile walk the same fields
 * in the same order, because the blob carries no tags, only a name length and a buff count. Google
 * Play login and leaderboard callbacks update the public login flag, rank and refresh state.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LitJson;
using System.IO;
using SA.Common.Pattern;

public class DataManager : Unity_Singleton<DataManager>
{
    /// <summary>
    /// Filled by NativeManager.LocaleInfoLoaded with the country code of the device locale.
    /// </summary>
    public string mCountryCodeString;
    /// <summary>
    /// Saved by casting to int, which drops the fraction: 125.9 is stored and later restored as
    /// 125.
    /// </summary>
    public float mTotalPlayTime;


    public HDDefine.HDCountryCode CountryCode { get; set; }

    public Buff publicBuff { get; private set; }
    public GameMain gameMain { get; private set; }
    public bool mBossStageFailed = false;
    /// <summary>
    /// Set at the end of OnePunchLoading. While it is true, later calls return at once, so the
    /// tables are not processed again and the save is not read a second time.
    /// </summary>
    public bool mLoadComplete= false;
    /// <summary>
    /// RefreshTapList calls RefreshCountInfo on every entry after gold is added. Initialize creates
    /// it empty, and this class never adds to it.
    /// </summary>
    public List<TraningButton> TraningButtonList;

    public bool mGoogleLoginFlag = false;
    public int mGoogleRank = 0;
    public string mPushToken;
    public bool NoRewardFlag;
    public bool PurchaseFlag;

    public bool bSignFlag;
    public string UniqueID;

    public bool mRankRefresh = false;
    /// <summary>
    /// Becomes Refreshing when GoogleRankRefresh starts a load, then Finish or Error when
    /// OnLeaderboardLoaded receives the result.
    /// </summary>
    public HDDefine.RankRefreshState mRankRefreshState = HDDefine.RankRefreshState.NONE;

    System.Text.StringBuilder SaveListStringBuilder;
    JsonWriter ListWriter;

    #region UserInfo

    public UserInfo GetUserInfo(){ return userInfo; }

    private UserInfo userInfo = new UserInfo();

    public class UserInfo
    {
        public string Name;

        public ulong Gold;
        public int Soul;
        public int UpgradeStone;

        public bool AutoPlay;
        public int HeroMax;

        public int MonsterIDX;

        //deco window
        public int[] DecoLevel = new int[(int)HDDefine.DecoType.Deco_Max];
    }

    /// <summary>
    /// Only gold additions refresh the training buttons. Soul and UpgradeStone change without a
    /// refresh, and types outside these three are ignored.
    /// </summary>
    public void PlusPrice(HDDefine.PriceType Type, int Value)
    {
        switch (Type)
        {
            case HDDefine.PriceType.Gold:
                userInfo.Gold += (ulong)Value;
                RefreshTapList(HDDefine.TabType.Traning);
                break;
            case HDDefine.PriceType.Soul:
                userInfo.Soul += Value;
                break;
            case HDDefine.PriceType.UpgradeStone:
                userInfo.UpgradeStone += Value;
                break;
        }
    }

    /// <summary>
    /// Unlike PlusPrice, no tab refresh follows, even for gold. Types outside the three listed are
    /// ignored.
    /// </summary>
    public void MinusPrice(HDDefine.PriceType Type, int Value)
    {
        switch (Type)
        {
            case HDDefine.PriceType.Gold:
                userInfo.Gold -= (ulong)Value;
                break;
            case HDDefine.PriceType.Soul:
                userInfo.Soul -= Value;
                break;
            case HDDefine.PriceType.UpgradeStone:
                userInfo.UpgradeStone -= Value;
                break;
        }
    }


    #endregion
    #region Game
    //게임 및 사운드 데이터
    public bool m_bBGMFlag = true;
    public bool m_bSoundFlag = true;
    public bool m_bPushNotificationFlag = true;

    public void SetGameMain(GameMain gameMain)
    {
        this.gameMain = gameMain;
    }
    #endregion
    #region HeroData

    HeroDataFile m_HeroFile;
    RemoteAttackFile m_RemoteAttack;

    /// <summary>
    /// Creates every table object and the empty monster list. The Load*, Get*, save and read
    /// methods all use these, so they work only after this has run.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();

        m_RemoteAttack = new RemoteAttackFile();
        m_HeroFile = new HeroDataFile();
        m_MonsterPropertyFile = new MonsterPropertyFile();
        m_MonsterTypeFile = new MonsterTypeFile();
        m_ItemFile = new ItemDataFile();
        m_ShopFile = new ShopDataFile();
        m_MonsterList = new List<MonsterData>();

        m_decoDataFile = new DecoDataFile();

        TraningButtonList = new List<TraningButton>();
        publicBuff = new Buff();
    }

    /// <summary>
    /// Links each hero whose RemoteAttackIdx is 0 or more to that remote-attack entry, calling
    /// oneFrame and then yielding once per hero, so 30 heroes take 30 frames.
    /// </summary>
    public IEnumerator LoadHeroData(System.Action oneFrame)
    {
        for (int i = 0; i < m_HeroFile.Length; i++)
        {
            HeroData data = m_HeroFile.GetData(i);

            if (data.RemoteAttackIdx > -1)
            {
                data.SetRemoteAttack(m_RemoteAttack.GetData(data.RemoteAttackIdx));
            }

            if(oneFrame != null) oneFrame();
            yield return null;
        }
    }

    public int GetHeroDataCount()
    {
        return m_HeroFile.Length;
    }

    public HeroData GetHeroData(int Idx)
    {
        return m_HeroFile.GetData(Idx);
    }  
    #endregion
    /// <summary>
    /// Does the work of the Load* coroutines in one call and then restores the save. Monsters are
    /// appended to m_MonsterList, so running this after LoadMonsterData has already filled it adds
    /// a second set.
    /// </summary>
    public void OnePunchLoading()
    {
        if (mLoadComplete == true )
            return;

        //hero
        for( int i = 0; i<m_HeroFile.Length; i++)
        {
            HeroData data = m_HeroFile.GetData(i);

            if (data.RemoteAttackIdx > -1)
            {
                data.SetRemoteAttack(m_RemoteAttack.GetData(data.RemoteAttackIdx));
            }
        }

        //Monster
        for (int i = 0; i < m_MonsterPropertyFile.Length; i++)
        {
            MonsterProperty MPData = m_MonsterPropertyFile.GetData(i);

            // Random.Range with int bounds excludes the upper bound: with 4 monster types the
            // index is 0 to 3. Each load therefore gives each monster a freshly chosen type.
            int Index = UnityEngine.Random.Range(0, m_MonsterTypeFile.Length);
            MonsterType monstertype = m_MonsterTypeFile.GetData(Index);
            MonsterData Data = new MonsterData();

            Data.SetData(MPData, monstertype);
            m_MonsterList.Add(Data);
        }


        //Item
        for(int i =0; i<m_ItemFile.Length; i++)
        {
            m_ItemFile.GetData(i);
        }

        //shop
        for (int i = 0; i < m_ShopFile.Length; i++)
        {
            m_ShopFile.GetData(i);
        }

        //deco
        for( int i=0; i<m_decoDataFile.Length; i++)
        {
            m_decoDataFile.GetData(i);
        }

        ReadDataFile();

        mLoadComplete = true;
    }

    #region MonsterData
    MonsterPropertyFile m_MonsterPropertyFile;
    MonsterTypeFile m_MonsterTypeFile;

    /// <summary>
    /// Built in property-file order by the monster loaders. GetMonsterData indexes it directly, so
    /// an index is valid only after a load has reached it.
    /// </summary>
    List<MonsterData> m_MonsterList;

    public IEnumerator LoadMonsterData(System.Action oneFrame)
    {
        for (int i = 0; i < m_MonsterPropertyFile.Length; i++)
        {
            MonsterProperty MPData = m_MonsterPropertyFile.GetData(i);

            int Index = UnityEngine.Random.Range(0, m_MonsterTypeFile.Length);
            MonsterType monstertype = m_MonsterTypeFile.GetData(Index);
            MonsterData Data = new MonsterData();

            Data.SetData(MPData, monstertype);
            m_MonsterList.Add(Data);

            if (oneFrame != null)
                oneFrame();

            // Yields whenever i is a multiple of 50, starting with 0. For example, 120 monsters
            // give yields after entries 0, 50 and 100, three frames in all.
            if (i % 50 == 0)
                yield return null;
        }
    }

    public int GetMonsterDataCount()
    {
        // Reports the property-file length rather than m_MonsterList.Count, so the two agree only
        // after exactly one complete load.
        return m_MonsterPropertyFile.Length;
    }

    public MonsterData GetMonsterData(int Idx)
    {
        return m_MonsterList[Idx];
    }

    #endregion

    #region ItemData
    ItemDataFile m_ItemFile;
    public int GetItemDataCount()
    {
        return m_ItemFile.Length;
    }

    /// <summary>
    /// Calls GetData on every item and oneFrame per item, all within one frame, then yields a
    /// single time; nothing returned is kept.
    /// </summary>
    public IEnumerator LoadItemData(System.Action oneFrame)
    {
        for (int i = 0; i < m_ItemFile.Length; i++)
        {
            m_ItemFile.GetData(i);

            if (oneFrame != null)
                oneFrame();
        }

        yield return null;
    }

    public ItemData GetItemData(int Idx)
    {
        return m_ItemFile.GetData(Idx);
    }
    #endregion

    #region DecoData
    DecoDataFile m_decoDataFile;
    public int GetDecoDataCount()
    {
        return m_decoDataFile.Length;
    }

    /// <summary>
    /// Follows the same pattern as LoadItemData: one pass over every entry in a single frame, then
    /// one yield.
    /// </summary>
    public IEnumerator LoadDecoData(System.Action oneFrame)
    {
        for (int i = 0; i < m_decoDataFile.Length; i++)
        {
            m_decoDataFile.GetData(i);

            if (oneFrame != null)
                oneFrame();
        }

        yield return null;
    }

    public DecoData GetDecoData(HDDefine.DecoType decoType)
    {
        // Fetches the next level up: a stored DecoLevel of 2 returns the data for level 3.
        return m_decoDataFile.GetData(decoType, userInfo.DecoLevel[(int)decoType] + 1);
    }

    public DecoData GetDecoData(HDDefine.DecoType decoType, int level)
    {
        return m_decoDataFile.GetData(decoType, level);
    }

    #endregion

    #region ShopData

    ShopDataFile m_ShopFile;

    public int GetShopDataCount()
    {
        return m_ShopFile.Length;
    }

    public ShopData GetShopData(int Idx)
    {
        return m_ShopFile.GetData(Idx);
    }

    public IEnumerator LoadShopData(System.Action oneFrame)
    {
        for (int i = 0; i < m_ShopFile.Length; i++)
        {
            m_ShopFile.GetData(i);

            if (oneFrame != null)
                oneFrame();
        }

        yield return null;
    }

    #endregion

    #region tap

    /// <summary>
    /// Only the training tab has a case; any other tab type does nothing.
    /// </summary>
    public void RefreshTapList(HDDefine.TabType eType)
    {
        switch(eType)
        {
            case HDDefine.TabType.Traning:
                {
                    for(int i = 0; i<TraningButtonList.Count; i++)
                    {
                        TraningButtonList[i].RefreshCountInfo();
                    }
                }
                break;
        }
    }

    #endregion

    #region Google
    /// <summary>
    /// Subscribes before connecting so the handler is in place when the connection result arrives.
    /// </summary>
    public void GoogleLogin()
    {
        GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
        GooglePlayConnection.Instance.Connect();
    }
    //GoogleLogin

    private void ActionConnectionResultReceived(GooglePlayConnectionResult result)
    {
        if (result.IsSuccess)
        {
            mGoogleLoginFlag = true;
            Debug.Log("Telvino Google Login Success");

            // A successful connection starts a leaderboard load straight away; a failed one only
            // clears the flag.
            GoogleRankRefresh();
        }
        else
        {
            mGoogleLoginFlag = false;
            Debug.Log("Telvino Google Login Failed");
        }
    }

    /// <summary>
    /// Subscribes, requests all leaderboards, then clears mRankRefresh and marks the refresh as in
    /// progress until OnLeaderboardLoaded runs.
    /// </summary>
    public void GoogleRankRefresh()
    {
        GooglePlayManager.ActionLeaderboardsLoaded += OnLeaderboardLoaded;

        Singleton<GooglePlayManager>.Instance.LoadLeaderBoards();

        mRankRefresh = false;
        mRankRefreshState = HDDefine.RankRefreshState.Refreshing;
    }

    void OnLeaderboardLoaded(GooglePlayResult result)
    {
        // Removing the handler first means each subscription handles exactly one load result.
        GooglePlayManager.ActionLeaderboardsLoaded -= OnLeaderboardLoaded;

        if (result.IsSucceeded)
        {
            mRankRefreshState = HDDefine.RankRefreshState.Finish;
            Debug.Log("Telvino OnLeaderboardLoaded IsSucceeded");

            GPLeaderBoard leaderboard = Singleton<GooglePlayManager>.Instance.GetLeaderBoard("LEADERBOARD_ID");

            // The rank comes from the player's all-time global score on that leaderboard.
            mGoogleRank = leaderboard.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).Rank;
        }
        else
        {
            mRankRefreshState = HDDefine.RankRefreshState.Error;

            Debug.Log("Telvino OnLeaderboardLoaded IsFaield");
        }
    }

    #endregion

    //data file
    //name, gold, soul, uprade stone, Deco Window

    public void SaveDataFile()
    {
        // Writes fields in this order: the name's byte length as an int (0 for a null or empty
        // name) and its UTF-8 bytes, then Gold as a ulong, then Soul, UpgradeStone and MonsterIDX.
        // Next come one DecoLevel per deco type, then for each hero its level for every upgrade
        // type and an unlocked flag. Last are the play time as an int, the buff count, an index
        // and time per active buff, and the sound flag. ReadDataFile reads this same sequence, so
        // any added or reordered field must change in both.
        try
        {
            using (MemoryStream datafilemem = new MemoryStream())
            {
                using (BinaryWriter datafilewriter = new BinaryWriter(datafilemem))
                {
                    //User Data Write
                    if (string.IsNullOrEmpty(userInfo.Name))
                    { datafilewriter.Write(0); }
                    else
                    {
                        // UTF8Encoding's GetBytes adds no byte-order mark, so the length counts
                        // only the name's own bytes: a name of "é" is written as length 2.
                        byte[] nameBytes = new System.Text.UTF8Encoding(true).GetBytes(userInfo.Name);
                        datafilewriter.Write(nameBytes.Length);
                        datafilewriter.Write(nameBytes);
                    }

                    datafilewriter.Write(userInfo.Gold);
                    datafilewriter.Write(userInfo.Soul);
                    datafilewriter.Write(userInfo.UpgradeStone);
                    datafilewriter.Write(userInfo.MonsterIDX);

                    int i;

                    //deco
                    for (i = 0; i < (int)HDDefine.DecoType.Deco_Max; i++)
                    {
                        datafilewriter.Write(userInfo.DecoLevel[i]);
                    }

                    HeroData data;

                    for (i = 0; i < GetHeroDataCount(); i++)
                    {
                        data = GetHeroData(i);

                        for (int j = 0; j < (int)HDDefine.HeroUpgradeType.Max; j++)
                        {
                            datafilewriter.Write(data.UpgradeInfo[j].HeroLevel);
                        }

                        // Stores only whether the hero is unlocked. ReadDataFile sets OpenPrice to
                        // 0 when this is true and otherwise keeps the table price.
                        datafilewriter.Write(data.OpenPrice == 0);
                    }

                    datafilewriter.Write((int)mTotalPlayTime);

                    //buff count
                    int BuffCount = publicBuff.GetBuffCount();
                    datafilewriter.Write(BuffCount);

                    // Walks every buff type and writes an index and time only where IsValue is
                    // true, following the count written just before.
                    for ( i=0; i<(int)HDDefine.BuffType.Max; i++)
                    {
                        if (publicBuff.IsValue((HDDefine.BuffType)i))
                        {
                            datafilewriter.Write(i);
                            datafilewriter.Write(publicBuff.GetTime((HDDefine.BuffType)i));
                        }
                    }

                    //sound
                    datafilewriter.Write(m_bSoundFlag);

                    byte[] getbyte = datafilemem.ToArray();

                    HDUtil.instance.EncryptFile(getbyte);
                }
            }
        }
        catch (Exception e)
        {
            // Any failure is only logged. EncryptFile is the last step, so it is not reached with
            // a partly written blob.
            Debug.Log("telviNo " + e.Message + " : Create file was fail");
        }
        finally
        {
        }
    }

    /// <summary>
    /// Decodes the Base64 string under PlayerPrefs key "SaveData", decrypts it through HDUtil, and
    /// restores fields in exactly the order SaveDataFile writes them.
    /// </summary>
    public void ReadDataFile()
    {
        try
        {
            System.Text.UTF8Encoding Encoding = new System.Text.UTF8Encoding(true);

            byte[] saveBytes = System.Convert.FromBase64String(PlayerPrefs.GetString("SaveData"));

            using (MemoryStream datafilemem = new MemoryStream(HDUtil.instance.DecryptFile(saveBytes)))
            {
                using (BinaryReader datafilereader = new BinaryReader(datafilemem))
                {
                    //userdata read
                    int nameByte = datafilereader.ReadInt32();

                    // A zero length keeps whatever name userInfo already holds.
                    if (nameByte != 0)
                    {
                        userInfo.Name = Encoding.GetString(datafilereader.ReadBytes(nameByte));
                    }

                    userInfo.Gold = datafilereader.ReadUInt64();
                    userInfo.Soul = datafilereader.ReadInt32();
                    userInfo.UpgradeStone = datafilereader.ReadInt32();
                    userInfo.MonsterIDX = datafilereader.ReadInt32();


                    //deco
                    for (int i = 0; i < (int)HDDefine.DecoType.Deco_Max; i++)
                    {
                        userInfo.DecoLevel[i] = datafilereader.ReadInt32();
                    }

                    //hero
                    for (int i = 0; i < GetHeroDataCount(); i++)
                    {
                        HeroData data = GetHeroData(i);

                        for (int j = 0; j < (int)HDDefine.HeroUpgradeType.Max; j++)
                        {
                            // Only level counts are saved, so each level is replayed. For example,
                            // a count of 3 with Price 100 and PriceAdd 10 leaves Price at 130,
                            // applies AddPriceAdd and the attack gain three times, and raises
                            // HeroLevel by 3. Replaying onto heroes that already carry levels
                            // stacks them.
                            int LevelUpCount = datafilereader.ReadInt32();

                            for (int k = 0; k < LevelUpCount; k++)
                            {
                                data.UpgradeInfo[j].Price += data.UpgradeInfo[j].PriceAdd;

                                // The rate only drops while the result stays above MinimumRate.
                                // For example, with Rate 50, RateAdd 5 and a minimum of 40, it
                                // goes to 45 and then stays at 45, because 40 is not above 40.
                                if (data.UpgradeInfo[j].Rate - data.UpgradeInfo[j].RateAdd > data.UpgradeInfo[j].MinimumRate)
                                {
                                    data.UpgradeInfo[j].Rate -= data.UpgradeInfo[j].RateAdd;
                                }

                                data.UpgradeInfo[j].AddPrice += data.UpgradeInfo[j].AddPriceAdd;

                                // The bonus slot raises the attack percent, as a bonus upgrade does.
                                if (j == (int)HDDefine.HeroUpgradeType.Bonus)
                                    data.AddAttackRate(data.UpgradeInfo[j].AttackAdd);
                                else
                                    data.AddAttack(data.UpgradeInfo[j].AttackAdd);

                                data.UpgradeInfo[j].HeroLevel++;
                            }
                        }

                        if (datafilereader.ReadBoolean())
                        {
                            data.OpenPrice = 0;
                        }
                    }

                    mTotalPlayTime = datafilereader.ReadInt32();

                    //buff
                    int BuffCount = datafilereader.ReadInt32();

                    // Each entry is a type index and a time, both read as ints and passed to
                    // publicBuff.AddBuff; a count of 0 adds nothing.
                    for (int i=0; i<BuffCount; i++)
                    {
                        HDDefine.BuffType eType = (HDDefine.BuffType)(datafilereader.ReadInt32());
                        int Time = datafilereader.ReadInt32();

                        publicBuff.AddBuff(eType, Time);
                    }

                    //sound flag
                    m_bSoundFlag = datafilereader.ReadBoolean();
                }
            }

        }
        catch (Exception e)
        {
            // Any failure, such as a short or malformed blob, is only logged. Fields read before
            // the failure keep their new values, so state can be left partly restored.
            Debug.Log("telviNo " + e.Message + " : Create file was fail");
        }
    }
}
