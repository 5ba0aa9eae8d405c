/*
 * Keeps the player's lobby data across scenes: profile, user config from the web, the game groups
 * the server lists, top VIP rows, payment channels and their packages, banners and in-game
 * notices. It also knows which scene each game group opens: its table scene, and the game-lobby
 * scene where the player picks a table. ResetLocalData empties it all before a new login.
 */
using System.Collections.Generic;
using UnityEngine;

public class LobbyManager : MonoBehaviour
{
    public static LobbyManager Instance;

    // Game-lobby scene shared by every game group (table exits and auto-join failures go there too).
    private const string GAME_LOBBY_SCENE = "HiloLobbyScene";

    // Game group id -> table scene.
    private static readonly Dictionary<string, string> gameScenes = new Dictionary<string, string>
    {
        { "bugyi", "BugyiScene" },
        { "tienlen", "TienLenScene" },
        { "hilo", "HiloScene" },
        { "shankoemee", "ShanScene" },
        { "baucua", "BauCuaScene" },
    };

    public UserProfileEntity UserProfile;
    public UserConfigEntity UserConfig;
    public List<string> GameHighlightConfig;
    public List<string> GameAutoJrConfig;
    public bool IsShowChangeName;
    public bool IsNewBuddyNotice;
    public bool HasSound;

    public List<string> Games = new List<string>();
    public List<TopVipEntity> TopVipItems = new List<TopVipEntity>();
    public List<string> NotifyInGame = new List<string>();
    public List<BNEntity> ListBannerConfig;

    // Payment channel id -> amounts allowed by the web config.
    public Dictionary<int, List<double>> ConfigBM = new Dictionary<int, List<double>>();
    public Dictionary<int, BomMauChanelInfo> BomMauChanelInfos = new Dictionary<int, BomMauChanelInfo>();

    private string previousScene;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void ResetLocalData()
    {
        UserProfile = null;
        UserConfig = null;
        GameHighlightConfig = null;
        GameAutoJrConfig = null;
        IsShowChangeName = false;
        IsNewBuddyNotice = false;
        Games.Clear();
        TopVipItems.Clear();
        NotifyInGame.Clear();
        ListBannerConfig = null;
        ConfigBM.Clear();
        BomMauChanelInfos.Clear();
        previousScene = null;
    }

    public void SetGames(string gameId)
    {
        if (!Games.Contains(gameId))
        {
            Games.Add(gameId);
        }
    }

    public void SetTopVipItem(TopVipEntity topVip)
    {
        TopVipItems.Add(topVip);
    }

    // Queues an announcement for the scrolling bar (ServerNotifyScript) and tells the bar.
    public void AddNotifyInGame(string content)
    {
        NotifyInGame.Add(content);
        GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_INGAME_NOTIFY, content);
    }

    public void SetConfigBM(int chanelId, double amount)
    {
        if (!ConfigBM.ContainsKey(chanelId))
        {
            ConfigBM[chanelId] = new List<double>();
        }
        ConfigBM[chanelId].Add(amount);
    }

    public void SetBomMauChanelInfo(int chanelId, string chanelName, string displayName)
    {
        BomMauChanelInfo info;
        if (!BomMauChanelInfos.TryGetValue(chanelId, out info))
        {
            info = new BomMauChanelInfo();
            info.ChanelId = chanelId;
            BomMauChanelInfos[chanelId] = info;
        }
        info.ChanelName = chanelName;
        info.DisplayName = displayName;
    }

    // Packages of a channel not set through SetBomMauChanelInfo are dropped.
    public void AddBomMauChanelInfoData(int chanelId, BomMauItemEntity item)
    {
        BomMauChanelInfo info;
        if (BomMauChanelInfos.TryGetValue(chanelId, out info))
        {
            info.AddBomMauItem(item);
        }
    }

    public bool IsGameHighlight(string gameId)
    {
        return GameHighlightConfig != null && GameHighlightConfig.Contains(gameId);
    }

    public bool IsGameAutoJr(string groupId)
    {
        return GameAutoJrConfig != null && GameAutoJrConfig.Contains(groupId);
    }

    // True when the group is one this client can play.
    public bool InitGame(string groupId)
    {
        return groupId != null && gameScenes.ContainsKey(groupId);
    }

    public string GetSceneGame(string groupId)
    {
        string scene;
        return groupId != null && gameScenes.TryGetValue(groupId, out scene) ? scene : string.Empty;
    }

    public string GetSceneGameLobby(string groupId)
    {
        return InitGame(groupId) ? GAME_LOBBY_SCENE : string.Empty;
    }

    public void SetPreviousScene(string sceneName)
    {
        previousScene = sceneName;
    }
}
