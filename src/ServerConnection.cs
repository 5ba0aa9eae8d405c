/*
 * Keeps one scene-surviving component that pumps SmartFox events each frame, turns server pushes
 * into lobby profile updates and GUI notifications, and sends the rewarded-video extension
 * requests. Other code assigns sfs and then calls AddConnectionListener; until both happen, Update
 * pumps nothing and no handler here runs. A ping-pong watchdog and a lost connection other than a
 * manual one each detach every listener, drop sfs and load LoginScene; a successful web logout
 * also loads LoginScene. The typed getters read the player's own user variables, copy each value
 * into LobbyManager's profile and fall back to a fixed default when the data is missing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Logging;
using Sfs2X.Core;
using Sfs2X.Util;

using UnityEngine.SceneManagement;

using Sfs2X.Requests;
using Sfs2X.Requests.Buddylist;
using System;
using Sfs2X.Entities.Data;
using UnityEngine.Networking;
using Definitions.Common;

public class ServerConnection : MonoBehaviour
{
    /// <summary>
    /// Appended after the session and timestamp when OnLogout builds the MD5 logout signature.
    /// </summary>
    private const string LogoutSignKey = "YOUR_LOGOUT_SIGN_KEY";

    /// <summary>
    /// Chat history keyed by the other party's user id. It is null until OnBuddyListInit runs, and
    /// OnBuddyMessage fills it.
    /// </summary>
    public Dictionary<int, BuddyMessage> BuddiesMessage { get; set; }

    private static ServerConnection s_Instance;
    /// <summary>
    /// When no instance exists, the getter builds a GameObject and adds the component. Unity runs
    /// Awake inside AddComponent, which sets s_Instance, so the getter returns the new component
    /// rather than null.
    /// </summary>
    public static ServerConnection Instance
    {
        get
        {
            if (s_Instance == null)
            {
                GameObject obj = new GameObject("ServerConnection");
                obj.AddComponent<ServerConnection>();
            }
            return s_Instance;
        }
    }

    /// <summary>
    /// Every sender and getter here checks this for null. DisposeSFS clears it, which stops Update
    /// and all requests at once.
    /// </summary>
    public SmartFox sfs = null;


    void Awake()
    {
        // Keeps listeners, the timeout coroutine and buddy history alive across scene loads. The
        // last component to wake becomes the instance.
        DontDestroyOnLoad(gameObject);
        s_Instance = this;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (sfs != null)
        {
            // SmartFox queues incoming events and dispatches them to listeners only here, on the
            // main thread, so every handler in this class runs during Update.
            sfs.ProcessEvents();
        }
    }

    /// <summary>
    /// Must run after sfs is assigned; while sfs is null it registers nothing and no handler below
    /// will fire.
    /// </summary>
    public void AddConnectionListener()
    {
        if (sfs != null)
        {
            sfs.AddEventListener(SFSEvent.CONNECTION, OnConnection);
            sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
            sfs.AddEventListener(SFSEvent.CONNECTION_RETRY, OnConnectionRetry);
            sfs.AddEventListener(SFSEvent.CONNECTION_RESUME, OnConnectionResume);
            sfs.AddEventListener(SFSEvent.USER_VARIABLES_UPDATE, OnUserVariableUpdate);

            sfs.AddEventListener(SFSEvent.PING_PONG, OnPingPong);

            sfs.AddEventListener(SFSBuddyEvent.BUDDY_MESSAGE, OnBuddyMessage);

            // Every custom extension reply arrives through this one listener, and
            // OnExtensionResponse splits the replies by command name.
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
        }
    }


    /// <summary>
    /// The server's answer comes back as an extension response, which OnExtRewardAdsRemaining
    /// handles.
    /// </summary>
    public void GetRewardAds()
    {
        if(sfs!=null)
        {
            sfs.Send(new ExtensionRequest(ConstantData.EXT_REWARD_VIDEO_ADS_REMAINING, CommonUtils.SFSDataParam()));
        }
    }

    /// <summary>
    /// The server's reply to this command leads to GetRewardAds, so the GUI gets a fresh remaining
    /// count after each finished video.
    /// </summary>
    public void RewardsVideoFinished()
    {
        if(sfs!=null)
        {
            sfs.Send(new ExtensionRequest(ConstantData.EXT_REWARD_VIDEO_ADS_FINISHED, CommonUtils.SFSDataParam()));
        }
    }

    /// <summary>
    /// Dispatches on the cmd string. Each branch returns, so only one handler runs per response,
    /// and unknown commands are ignored.
    /// </summary>
    void OnExtensionResponse(BaseEvent evt)
    {
        string cmd = (string)evt.Params["cmd"];
        SFSObject param = (SFSObject)evt.Params["params"];

        // The buddy request notice has no payload. Besides raising the GUI event, it sets a
        // LobbyManager flag that stays set after the event.
        if (cmd.Equals("notiReqBuddy"))
        {
            GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_BUDDY_NEW_REQUEST, null);
            LobbyManager.Instance.IsNewBuddyNotice = true;
            return;
        }

        // The free-chip result reaches the GUI only when the error code is 0 and data holds both
        // totalChipsReceived and totalRemaining; any other reply is dropped.
        if (cmd.Equals(ConstantData.EXT_LIFE_TIME_FREE_CHIP))
        {
            int errorCode = param.GetInt(ConstantData.EXT_ERROR_CODE);
            if (errorCode == 0)
            {
                ISFSObject dataObject = param.GetSFSObject("data");
                if (dataObject != null && dataObject.ContainsKey("totalChipsReceived") && dataObject.ContainsKey("totalRemaining"))
                {
                    GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_LIFE_TIME_FREE_CHIP, dataObject);
                }
            }
            return;
        }

        if(cmd.Equals(ConstantData.EXT_REWARD_VIDEO_ADS_REMAINING))
        {
            OnExtRewardAdsRemaining(param);
            return;
        }

        // The finished reply is not read; its only effect is a new remaining-count request.
        if(cmd.Equals(ConstantData.EXT_REWARD_VIDEO_ADS_FINISHED))
        {
            GetRewardAds();
        }
    }

    /// <summary>
    /// Uses the same shape check as the free-chip branch: error code 0 and a data object holding
    /// money and totalRemaining, which is passed whole to the GUI.
    /// </summary>
    private void OnExtRewardAdsRemaining(SFSObject dataObject)
    {
        int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        if (errorCode == 0)
        {
            ISFSObject data = dataObject.GetSFSObject("data");
            if (data != null && data.ContainsKey("money") && data.ContainsKey("totalRemaining"))
            {
                long money = data.GetLong("money");
                short totalRemaining = data.GetShort("totalRemaining");
                GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_REWARD_ADS_REMAINING, data);
            }
        }
    }

    /// <summary>
    /// Stops the pending countdown and starts a fresh one, so the timeout fires only when no
    /// ping-pong arrives for a full ConstantData.TIMEOUT seconds.
    /// </summary>
    void OnPingPong(BaseEvent evt)
    {
        if(countDownEnumerator !=null)
        {
            StopCoroutine(countDownEnumerator);
        }
        countDownEnumerator = CountDownTimeout();
        StartCoroutine(countDownEnumerator);
    }

    IEnumerator countDownEnumerator;
    IEnumerator CountDownTimeout()
    {
        // A realtime wait, so changing Time.timeScale neither stretches nor freezes the timeout.
        yield return new WaitForSecondsRealtime(ConstantData.TIMEOUT);
         
        // Listeners are removed and sfs is dropped before the scene load, so the old client
        // dispatches nothing more while LoginScene starts.
        DisposeSFS();
        Debug.Log("count down ping pong time out:"+ConstantData.TIMEOUT);
        SceneManager.LoadScene("LoginScene");        
    }

    /// <summary>
    /// Handles changes to the player's own variables only; updates for other users are ignored.
    /// Each changed value is stored in the profile and raises its own GUI event.
    /// </summary>
    private void OnUserVariableUpdate(BaseEvent evt)
    {
        List<string> changedVars = (List<string>)evt.Params["changedVars"];
        User user = (User)evt.Params["user"];

        if (changedVars == null || user == null)
            return;
        if (user.IsItMe)
        {
            if (changedVars.Contains(UserDef.USER_MONEY_VARIABLE))
            {
                LobbyManager.Instance.UserProfile.money = user.GetVariable(UserDef.USER_MONEY_VARIABLE).GetDoubleValue();                
                GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_USER_VARIABLE_UPDATE_MONEY, user.GetVariable(UserDef.USER_MONEY_VARIABLE).GetDoubleValue());
            }
            if (changedVars.Contains(UserDef.USER_FULL_NAME_VARIABLE))
            {
                LobbyManager.Instance.UserProfile.fullName = user.GetVariable(UserDef.USER_FULL_NAME_VARIABLE).GetStringValue();
                GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_USER_VARIABLE_UPDATE_NAME, user.GetVariable(UserDef.USER_FULL_NAME_VARIABLE).GetStringValue());
            }
            if (changedVars.Contains(UserDef.USER_INBOX_NUMBER_VARIABLE))
            {
                LobbyManager.Instance.UserProfile.inboxNumber = user.GetVariable(UserDef.USER_INBOX_NUMBER_VARIABLE).GetIntValue();
                GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_USER_VARIABLE_UPDATE_INBOX, user.GetVariable(UserDef.USER_INBOX_NUMBER_VARIABLE).GetIntValue());
            }

            if(changedVars.Contains(UserDef.USER_REWARDS_NUMBER_VARIABLE))
            {
                LobbyManager.Instance.UserProfile.rewardsNumber = user.GetVariable(UserDef.USER_REWARDS_NUMBER_VARIABLE).GetIntValue();
                GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_USER_VARIABLE_UPDATE_REWARDS, user.GetVariable(UserDef.USER_REWARDS_NUMBER_VARIABLE).GetIntValue());
            }
            if (changedVars.Contains(UserDef.USER_VIP_VARIABLE))
            {
                LobbyManager.Instance.UserProfile.vip = user.GetVariable(UserDef.USER_VIP_VARIABLE).GetIntValue();
                GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_USER_VARIABLE_UPDATE_VIP, user.GetVariable(UserDef.USER_VIP_VARIABLE).GetIntValue());
            }
            // Avatar type and the free-name flag update the profile but raise no GUI event.
            if (changedVars.Contains(UserDef.USER_AVATAR_TYPE_VARIABLE))
            {
                LobbyManager.Instance.UserProfile.avatarType = user.GetVariable(UserDef.USER_AVATAR_TYPE_VARIABLE).GetIntValue();
            }
            if (changedVars.Contains(UserDef.USER_IS_FREE_UPDATE_NAME_VARIABLE))
            {
                LobbyManager.Instance.UserProfile.isFreeUpdateName = user.GetVariable(UserDef.USER_IS_FREE_UPDATE_NAME_VARIABLE).GetBoolValue();
            }
            if (changedVars.Contains(UserDef.USER_IS_MAU))
            {
                LobbyManager.Instance.UserProfile.isMau = user.GetVariable(UserDef.USER_IS_MAU).GetBoolValue();
                GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_USER_VARIABLE_UPDATE_ISMAU, user.GetVariable(UserDef.USER_IS_MAU).GetBoolValue());
            }
        }
    }

    /// <summary>
    /// The sig is the MD5 of the session, the current timestamp and LogoutSignKey joined in that
    /// order; all three are sent as query parameters. For example, session abc with timestamp 1000
    /// hashes abc1000 followed by the key.
    /// </summary>
    public void OnLogout(BaseEvent evt)
    {
        string session = PlayerPrefs.GetString("TVP.LoginSession");
        long timeCurrent = CommonUtils.getCurrentTimestamp();
        string sig = EncodeUtils.MD5Hash(session + timeCurrent + LogoutSignKey);
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(LoginConfig.GetLogoutUrl());
        stringBuilder.Append("?session=").Append(session);
        stringBuilder.Append("&timecurrent=").Append(timeCurrent);
        stringBuilder.Append("&sig=").Append(sig);
        StartCoroutine(LogoutSdk(stringBuilder.ToString()));
    }

    /// <summary>
    /// On a network or HTTP error this only logs, and the session, profile and scene stay as they
    /// were. On success it clears the SDK profile and the stored login session and name, then loads
    /// LoginScene.
    /// </summary>
    IEnumerator LogoutSdk(string url)
    {
        UnityWebRequest www = UnityWebRequest.Get(url);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log("error:" + www.error);              
        }
        else
        {
            string result = www.downloadHandler.text;
            SDKManager.Instance.ProfileSDK = null;
            PlayerPrefs.SetString("TVP.LoginSession", string.Empty);
            PlayerPrefs.SetString("TVP.LoginName", string.Empty);
            SceneManager.LoadScene("LoginScene");
        }
        www.Dispose();
    }


    /// <summary>
    /// Sends only when connected. The BUDDY_LIST_INIT listener is attached before the request so
    /// that OnBuddyListInit receives the reply and creates BuddiesMessage.
    /// </summary>
    public void SendInitBuddyListRequest()
    {
        if (sfs != null && sfs.IsConnected)
        {
            sfs.AddEventListener(SFSBuddyEvent.BUDDY_LIST_INIT, OnBuddyListInit);
            sfs.Send(new InitBuddyListRequest());
        }
    }

    void OnConnection(BaseEvent evt)
    {
        if ((bool)evt.Params["success"])
        {
        }
    }


    void OnConnectionLost(BaseEvent evt)
    {
        Debug.Log("OnConnectionLost");
        string reason = (string)evt.Params["reason"];
        // A disconnect the client asked for itself is left alone; any other reason stops the
        // ping-pong countdown, drops the client and returns to LoginScene.
        if (reason != ClientDisconnectionReason.MANUAL)
        {
            if (countDownEnumerator != null)
            {
                StopCoroutine(countDownEnumerator);
            }
            DisposeSFS();
            SceneManager.LoadScene("LoginScene");
        }
    }
    /// <summary>
    /// Retry and resume only inform the GUI; the client and its listeners stay in place.
    /// </summary>
    void OnConnectionRetry(BaseEvent evt)
    {
        Debug.Log("OnConnectionRetry");
        GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_NOTIFY_CONNECTION_RETRY, string.Empty);
    }
    void OnConnectionResume(BaseEvent evt)
    {
        Debug.Log("OnConnectionResume");
        GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_NOTIFY_CONNECTION_RESUME, string.Empty);
    }


    /// <summary>
    /// Detaches every listener and releases the reference without calling Disconnect. After this,
    /// Update stops pumping and every request method here does nothing.
    /// </summary>
    private void DisposeSFS()
    {
        if (sfs != null)
        {
            sfs.RemoveAllEventListeners();
        }
        sfs = null;
    }


    /// <summary>
    /// Replaces the history with an empty dictionary, which discards earlier conversations each
    /// time the buddy list is initialised.
    /// </summary>
    void OnBuddyListInit(BaseEvent evt)
    {        
        BuddiesMessage = new Dictionary<int, BuddyMessage>();
    }

    /// <summary>
    /// Stores one chat line per event under the other party's user id. A message this player sent
    /// takes its id from the SendToBuddy field of the custom data. A received message takes its id
    /// from the buddy's $userId variable and flags the conversation hasNewMessage.
    /// </summary>
    void OnBuddyMessage(BaseEvent evt)
    {
        bool isItMe = (bool)evt.Params["isItMe"];
        SFSObject data = (SFSObject)evt.Params["data"];
        string msg = (string)evt.Params["message"];
        Buddy buddy = (Buddy)evt.Params["buddy"];
        if (isItMe)
        {
            int userId = data.GetInt("SendToBuddy");
            BuddyMessageEntiy buddyMessageEntiy = new BuddyMessageEntiy();
            buddyMessageEntiy.message = msg;
            buddyMessageEntiy.userId = userId;
            buddyMessageEntiy.isItMe = isItMe;
            if (BuddiesMessage.ContainsKey(userId))
            {
                // Trimming happens before the add, and only when the count is already above 50. A
                // list at 50 grows to 51; at 51 the oldest line is removed before the new one goes
                // in, so a conversation holds at most 51 entries.
                if(BuddiesMessage[userId].Messages.Count> 50)
                {
                    BuddiesMessage[userId].Messages.RemoveAt(0);
                }
                BuddiesMessage[userId].Messages.Add(buddyMessageEntiy);
            }
            else
            {
                BuddyMessage buddyMessage = new BuddyMessage();
                buddyMessage.Messages.Add(buddyMessageEntiy);
                BuddiesMessage.Add(userId, buddyMessage);

            }
        }
        else
        {
            int userId = buddy.GetVariable("$userId").GetIntValue();
            BuddyMessageEntiy buddyMessageEntiy = new BuddyMessageEntiy();
            buddyMessageEntiy.message = msg;
            buddyMessageEntiy.userId = userId;
            buddyMessageEntiy.isItMe = isItMe;
            if (BuddiesMessage.ContainsKey(userId))
            {
                if(BuddiesMessage[userId].Messages.Count>50)
                {
                    //remove first message
                    BuddiesMessage[userId].Messages.RemoveAt(0);
                }
                BuddiesMessage[userId].Messages.Add(buddyMessageEntiy);
                // Only received messages set hasNewMessage; the sent branch leaves it unchanged.
                BuddiesMessage[userId].hasNewMessage = true;
            }
            else
            {
                BuddyMessage buddyMessage = new BuddyMessage();
                buddyMessage.Messages.Add(buddyMessageEntiy);
                buddyMessage.hasNewMessage = true;
                BuddiesMessage.Add(userId, buddyMessage);

            }
        }
        // Both branches pass the event's Buddy object to the GUI, not the user id used as the key.
        GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_BUDDY_MESSAGE, buddy);
    }

    /// <summary>
    /// Shared guard for the getters: it needs a client, the named variable on the player's own
    /// user, and a loaded profile.
    /// </summary>
    private bool CheckIsValid(string name)
    {
        return sfs != null && sfs.MySelf != null && sfs.MySelf.ContainsVariable(name) && LobbyManager.Instance.UserProfile != null;
    }
    /// <summary>
    /// Each getter starts from a default and reads the variable only when CheckIsValid passes. It
    /// then writes the value into the profile and returns it, so callers get false, -1 or 0 before
    /// login or before the server sets the variable.
    /// </summary>
    public bool IsFreeChangeName()
    {
        bool isFree = false;
        if(CheckIsValid(UserDef.USER_IS_FREE_UPDATE_NAME_VARIABLE))
        {
            isFree = sfs.MySelf.GetVariable(UserDef.USER_IS_FREE_UPDATE_NAME_VARIABLE).GetBoolValue();
            LobbyManager.Instance.UserProfile.isFreeUpdateName = isFree;
        }
        return isFree;
    }
    public int GetUserID()
    {
        int userID = -1;
        if (CheckIsValid(UserDef.USER_ID_VARIABLE))
        {
            userID = sfs.MySelf.GetVariable(UserDef.USER_ID_VARIABLE).GetIntValue();
            LobbyManager.Instance.UserProfile.userId = userID;
        }
        return userID;
    }
    public int GetAvatarType()
    {
        int avatarType = -1;
        if (CheckIsValid(UserDef.USER_AVATAR_TYPE_VARIABLE))
        {
            avatarType = sfs.MySelf.GetVariable(UserDef.USER_AVATAR_TYPE_VARIABLE).GetIntValue();
            LobbyManager.Instance.UserProfile.avatarType = avatarType;
        }
        return avatarType;
    }
    public double GetMoney()
    {
        double mon = 0;
        if (CheckIsValid(UserDef.USER_MONEY_VARIABLE))
        {
            mon = sfs.MySelf.GetVariable(UserDef.USER_MONEY_VARIABLE).GetDoubleValue();
            LobbyManager.Instance.UserProfile.money = mon;
        }
        return mon;
    }

    public int GetRewardNumber()
    {
        int numberReward = 0;
        if(CheckIsValid(UserDef.USER_REWARDS_NUMBER_VARIABLE))
        {
            numberReward = sfs.MySelf.GetVariable(UserDef.USER_REWARDS_NUMBER_VARIABLE).GetIntValue();
            LobbyManager.Instance.UserProfile.rewardsNumber = numberReward;
        }
        return numberReward;
    }

    public int GetInboxNumber()
    {
        int numberInbox = 0;
        if(CheckIsValid(UserDef.USER_INBOX_NUMBER_VARIABLE))
        {
            numberInbox = sfs.MySelf.GetVariable(UserDef.USER_INBOX_NUMBER_VARIABLE).GetIntValue();
            LobbyManager.Instance.UserProfile.inboxNumber = numberInbox;
        }
        return numberInbox;
    }
    public int GetUserVip()
    {
        int vip = 0;
        if (CheckIsValid(UserDef.USER_VIP_VARIABLE))
        {
            vip = sfs.MySelf.GetVariable(UserDef.USER_VIP_VARIABLE).GetIntValue();
            LobbyManager.Instance.UserProfile.vip = vip;
        }
        return vip;
    }
    /// <summary>
    /// Returns an empty string when the variable or profile is missing. Players below
    /// UserConfig.auto_level always get VN, and the profile is not touched. Only at or above that
    /// level is the server value read and stored; for example, vip 2 with auto_level 3 yields VN.
    /// </summary>
    public string GetCountryCode()
    {
        string countryCode = string.Empty;
        if (CheckIsValid(UserDef.USER_COUNTRY_CODE))
        {
            if (Instance.GetUserVip() >= LobbyManager.Instance.UserConfig.auto_level)
            {
                countryCode = sfs.MySelf.GetVariable(UserDef.USER_COUNTRY_CODE).GetStringValue();
                LobbyManager.Instance.UserProfile.countryCode = countryCode;
            }
            else
            {
                countryCode = "VN";
            }            
        }
        return countryCode;
    }

    public int GetVAP()
    {
        int vap = 0;
        if (CheckIsValid(UserDef.USER_VAP))
        {
            vap = sfs.MySelf.GetVariable(UserDef.USER_VAP).GetIntValue();
            LobbyManager.Instance.UserProfile.vAP = vap;
        }
        return vap;
    }

    /// <summary>
    /// Returns false when BomMauChanelInfos is empty, when CheckIsValid fails, or when the VIP
    /// level is below UserConfig.auto_level. Only past all three checks is the server flag read and
    /// stored.
    /// </summary>
    public bool GetIsMau()
    {
        bool isMau = false;
        int bomMauChannelCount = LobbyManager.Instance.BomMauChanelInfos.Count;
        if(bomMauChannelCount == 0)
        {
            isMau = false;
        }else if (CheckIsValid(UserDef.USER_IS_MAU) && Instance.GetUserVip() >= LobbyManager.Instance.UserConfig.auto_level)
        {
            isMau = sfs.MySelf.GetVariable(UserDef.USER_IS_MAU).GetBoolValue();
            LobbyManager.Instance.UserProfile.isMau = isMau;
        }
        return isMau;
    }

    public bool IsLastJoinedRoom { get; set; }

    /// <summary>
    /// True only for MM or HK. GetCountryCode gives VN below the VIP threshold and an empty string
    /// without data, so those players always get false.
    /// </summary>
    public bool IsCountryCodeMM()
    {
        return GetCountryCode().Equals("MM") || GetCountryCode().Equals("HK");
    }
}
