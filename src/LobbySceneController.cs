/*
 * Runs the lobby scene. On start it reuses the shared SmartFox connection, or goes back to the
 * startup scene if there is none. It then registers server and GUI listeners and fills the profile
 * header, game list and top-VIP list, either from data cached in LobbyManager or by sending
 * extension requests. Server replies are pumped in Update and routed by HandleResponseEvent and
 * OnExtensionResponse to per-command handlers. Clicking a game sends a room-group subscribe; the
 * reply either asks for an automatic room join or loads that game's lobby scene, and a game-room
 * join loads the game scene.
 */
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sfs2X.Util;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;
/// <summary>
/// Public fields are scene references assigned in the Unity inspector. Most methods use them
/// without null checks; only panelLoading, imageVipIcon, profileController.imageVipIcon and
/// paneInbox are checked, and only in some places.
/// </summary>
public class LobbySceneController : MonoBehaviour
{
    /// <summary>
    /// Taken from SmartFoxConnection.Connection in Start. It stays null when Start leaves early for
    /// AwakeScene, which is why Update checks it before pumping events.
    /// </summary>
    private SmartFox sfs;
    public Canvas canvasMain;

    public GameObject gameItemPrefab;
    public Transform listGameContentPanel;
    public GameObject scrollViewGameList;
    public GameObject panelAvatar;
    public Image imageVipIcon;
    public Text textPlayerName;
    public GameObject notificationInbox;
    public GameObject notificationNewFreechip;
    /// <summary>
    /// Invoked by UpdateNotifyBuddy when a buddy message or a new buddy request arrives, or at load
    /// when LobbyManager flags a pending notice. Its listeners are wired in the inspector.
    /// </summary>
    public UnityEvent notifyBuddyEvent;
    public GameObject buttonArrowUp;
    public GameObject buttonArrowDown;
    
    public GameObject btnScrollLeft;
    public GameObject btnScrollRight;
    public GameObject hScrollViewGameList;
    /// <summary>
    /// Set to true by the pointer-down handlers. They are cleared only inside
    /// ScrollLeft/ScrollRight, in a frame where mouse button 0 is released, so scrolling continues
    /// every frame until that release.
    /// </summary>
    private bool _isArrowLeft;
    private bool _isArrowRight;

    /// <summary>
    /// Same hold-to-scroll flags for the vertical list. Update tests _isArrowDown first, so if both
    /// are set only the downward scroll runs.
    /// </summary>
    private bool _isArrowDown;
    private bool _isArrowUp;

    public GameObject topVipItemPrefabs;
    public Transform topVipContentPanel;

    public GameObject scrollViewTopVip;
    public GameObject panelLoading;

    public List<Sprite> avatarsSprite;
    public List<Sprite> vipIconSprites;

    //panel profile
    public GameObject panelProfile;
    /// <summary>
    /// Cached in Start from panelProfile. UpdateGUIVIP, InitUserProfile and OnExtChangeNameResponse
    /// dereference it, so they depend on Start having reached that line.
    /// </summary>
    private PanelProfileScript profileController;
    public GameObject panelChangeName;

    public GameObject paneInbox;

    public GameObject popupError;
    public GameObject popupCommonPrefab;
    public GameObject panelDailyGift;
    public GameObject panelFreeChip;
    public GameObject popupNotEnoughMoney;
    public GameObject ingameNotifyPrefab;
    public GameObject chipFallPrefab;
    public GameObject bottomBar;
    public GameObject bottomBarNoShop;

    private float timeToUpdate = 0f;
    public float interpolationPeriod = 10f;

    public GameObject btn_Fanpage;
    public GameObject btn_Group;
    /// <summary>
    /// Runs before Start. A stored value of -1, the GetInt default, means the music preference has
    /// never been written, so it is seeded to SWITCH_ON on first launch.
    /// </summary>
    private void Awake()
    {
        // set default sound
        if (PlayerPrefs.GetInt("SELRILIA.Music", -1) == -1)
        {
            PlayerPrefs.SetInt("SELRILIA.Music", ConstantData.SWITCH_ON);
        }
        // Any stored value other than SWITCH_ON turns sound off. LobbyManager.HasSound is
        // therefore set before any Start code runs.
        if (PlayerPrefs.GetInt("SELRILIA.Music", ConstantData.SWITCH_ON) == ConstantData.SWITCH_ON)
        {
            LobbyManager.Instance.HasSound = true;
        }
        else
        {
            LobbyManager.Instance.HasSound = false;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Without an initialized connection the scene is swapped for AwakeScene and Start returns.
        // No listeners are registered and sfs stays null.
        if (SmartFoxConnection.IsInitialized)
        {
            sfs = SmartFoxConnection.Connection;
        }
        else
        {
            SceneManager.LoadScene("AwakeScene");
            return;
        }

        // Must come before GetDataInfo. When a profile is already cached, GetDataInfo starts
        // InitUserProfile, which uses profileController synchronously up to its only yield.
        profileController = panelProfile.GetComponent<PanelProfileScript>();

        // Listeners are registered before GetDataInfo sends its requests, so the handlers are in
        // place when Update dispatches the replies.
        RegisterSFSEvent();

        GetDataInfo();

        // The flag is reset to false at once, so the automatic rejoin runs only once for each time
        // it is set. The loading overlay shown here is hidden by whichever reply handler takes
        // over.
        if (ServerConnection.Instance.IsLastJoinedRoom)
        {
            ServerConnection.Instance.IsLastJoinedRoom = false;
            ShowLoading(true);
            AutoJLR();
        }

        // GetInt returns 0 when the key is missing, so a banner is requested only when the value
        // was explicitly set to 1. ShowBanner writes 0 back once a banner has actually been shown.
        int needRequestBN = PlayerPrefs.GetInt("SELRILIA.NeedRequestBn");
        if (needRequestBN == 1)
        {
            RequestBanner();
        }

        SetBottomBar();

        // The horizontal list starts at its left edge (0), which is why the left arrow starts
        // hidden and the right arrow starts visible. ScrollViewChangeValue adjusts both
        // afterwards.
        hScrollViewGameList.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0;
        btnScrollLeft.gameObject.SetActive(false);
        btnScrollRight.gameObject.SetActive(true);
    }

    /// <summary>
    /// The connection outlives scenes, so every listener on it is cleared first; otherwise handlers
    /// from earlier scenes would still fire. Only EXTENSION_RESPONSE and ROOM_JOIN are acted on in
    /// HandleResponseEvent. ServerConnection.AddConnectionListener is called after the clear, so
    /// whatever it registers survives it. The GUI listeners added here must match the list removed
    /// in OnDisable.
    /// </summary>
    public void RegisterSFSEvent()
    {
        sfs.RemoveAllEventListeners();
        sfs.AddEventListener(SFSEvent.ROOM_GROUP_SUBSCRIBE, HandleResponseEvent);
        sfs.AddEventListener(SFSEvent.ROOM_GROUP_SUBSCRIBE_ERROR, HandleResponseEvent);
        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, HandleResponseEvent);
        sfs.AddEventListener(SFSEvent.ROOM_JOIN, HandleResponseEvent);
        ServerConnection.Instance.AddConnectionListener();
        GUIManager.Instance.AddGUIEventListener(GUIEvent.GUI_USER_VARIABLE_UPDATE_INBOX, OnGUINotify);
        GUIManager.Instance.AddGUIEventListener(GUIEvent.GUI_USER_VARIABLE_UPDATE_REWARDS, OnGUINotify);
        GUIManager.Instance.AddGUIEventListener(GUIEvent.GUI_USER_VARIABLE_UPDATE_VIP, OnGUINotify);
        GUIManager.Instance.AddGUIEventListener(GUIEvent.GUI_BUDDY_MESSAGE, OnGUINotify);
        GUIManager.Instance.AddGUIEventListener(GUIEvent.GUI_BUDDY_NEW_REQUEST, OnGUINotify);
        GUIManager.Instance.AddGUIEventListener(GUIEvent.GUI_NOTIFY_NO_INTERNET_CONNECTION, OnGUINoInternetConnection);
        GUIManager.Instance.AddGUIEventListener(GUIEvent.GUI_USER_VARIABLE_UPDATE_ISMAU, OnGUINotify);
    }

    /// <summary>
    /// Removes exactly the seven GUIManager listeners added in RegisterSFSEvent. The SmartFox
    /// listeners are not removed here; they go at the next RemoveAllEventListeners call, either in
    /// OnRoomJoin or in the next scene's registration.
    /// </summary>
    private void OnDisable()
    {
        GUIManager.Instance.RemoveGUIEventListener(GUIEvent.GUI_USER_VARIABLE_UPDATE_INBOX, OnGUINotify);
        GUIManager.Instance.RemoveGUIEventListener(GUIEvent.GUI_USER_VARIABLE_UPDATE_REWARDS, OnGUINotify);
        GUIManager.Instance.RemoveGUIEventListener(GUIEvent.GUI_USER_VARIABLE_UPDATE_VIP, OnGUINotify);
        GUIManager.Instance.RemoveGUIEventListener(GUIEvent.GUI_BUDDY_MESSAGE, OnGUINotify);
        GUIManager.Instance.RemoveGUIEventListener(GUIEvent.GUI_BUDDY_NEW_REQUEST, OnGUINotify);
        GUIManager.Instance.RemoveGUIEventListener(GUIEvent.GUI_NOTIFY_NO_INTERNET_CONNECTION, OnGUINoInternetConnection);
        GUIManager.Instance.RemoveGUIEventListener(GUIEvent.GUI_USER_VARIABLE_UPDATE_ISMAU, OnGUINotify);
    }

    private void OnGUINoInternetConnection(string guiEventType, object value)
    {
        // The only event type registered for this handler. Confirming the popup sends the user to
        // LoginScene.
        if (guiEventType.Equals(GUIEvent.GUI_NOTIFY_NO_INTERNET_CONNECTION))
        {
            GameObject gameObj = Instantiate(popupError);
            string popMessage = "There is no Internet connection";
            gameObj.GetComponent<PopupErrorScript>().SetTitle("ERROR");
            gameObj.GetComponent<PopupErrorScript>().SetMessage(popMessage);
            gameObj.transform.SetAsLastSibling();
            gameObj.GetComponent<PopupErrorScript>().SetOnCallback(() =>
            {
                SceneLoader.LoadScene("LoginScene");
            });
            // Passing false to SetParent keeps the prefab's local layout under the canvas instead
            // of preserving its world position.
            gameObj.transform.SetParent(canvasMain.transform, false);
        }
    }

    /// <summary>
    /// Routes each GUIManager event type to a refresh method. The VIP event value is unboxed with a
    /// direct cast, so that event must carry a boxed int or an InvalidCastException is thrown.
    /// </summary>
    private void OnGUINotify(string guiEventType, object value)
    {
        if (guiEventType.Equals(GUIEvent.GUI_USER_VARIABLE_UPDATE_INBOX))
        {
            UpdateInboxNumber();
        }
        else if (guiEventType.Equals(GUIEvent.GUI_USER_VARIABLE_UPDATE_REWARDS))
        {
            UpdateFreeChipNumber();
        }
        else if (guiEventType.Equals(GUIEvent.GUI_USER_VARIABLE_UPDATE_VIP))
        {
            int vip = (int)value;
            UpdateGUIVIP(vip);
        }
        else if (guiEventType.Equals(GUIEvent.GUI_BUDDY_NEW_REQUEST) || guiEventType.Equals(GUIEvent.GUI_BUDDY_MESSAGE))
        {
            UpdateNotifyBuddy();
        }
        else if (guiEventType.Equals(GUIEvent.GUI_USER_VARIABLE_UPDATE_ISMAU))
        {
            SetBottomBar();
        }
    }

    /// <summary>
    /// Update display vip icon
    /// </summary>
    /// <param name="vip"></param>
    private void UpdateGUIVIP(int vip)
    {
        // The displayed level is read from ServerConnection.Instance.GetUserVip(), not from the
        // vip argument, so both the header icon and the profile icon reflect the connection's
        // current value.
        if (imageVipIcon != null)
        {
            OnLoadVipIcon(ServerConnection.Instance.GetUserVip(), imageVipIcon);
        }

        if (profileController.imageVipIcon != null)
        {
            OnLoadVipIcon(ServerConnection.Instance.GetUserVip(), profileController.imageVipIcon);
        }
    }

    private void UpdateNotifyBuddy()
    {
        notifyBuddyEvent.Invoke();
    }

    /// <summary>
    /// Each of the three datasets follows a cache-or-request pattern: if LobbyManager already holds
    /// it, the UI is built now; otherwise an extension request is sent and the UI is built later by
    /// the matching handler in OnExtensionResponse. A single data object is reused, so when the
    /// profile is requested, the game-list and top-VIP requests also carry ClientIP.
    /// </summary>
    public void GetDataInfo()
    {       
        ISFSObject data = CommonUtils.SFSDataParam();
        if (LobbyManager.Instance.UserProfile == null)
        {
            data.PutUtfString("ClientIP", PlayerPrefs.GetString(ConstantData.PREF_USERS_IP));
            sfs.Send(new ExtensionRequest(ConstantData.GET_PROFILE_CMD, data));
        }
        else
        {
            StartCoroutine(InitUserProfile());
        }

        if (LobbyManager.Instance.Games.Count == 0)
        {
            sfs.Send(new ExtensionRequest(ConstantData.GET_LISTGAME, data));
        }
        else
        {
            for (int i = 0; i < LobbyManager.Instance.Games.Count; i++)
            {
                InitGameItem(LobbyManager.Instance.Games[i]);
            }
        }

        if (LobbyManager.Instance.TopVipItems.Count == 0)
        {
            // With an empty cache, top VIP data is requested only when vipUrl is empty. When
            // vipUrl is set and nothing is cached, this method neither requests nor draws any
            // top-VIP items.
            if (LobbyManager.Instance.UserConfig.vipUrl.Equals(string.Empty))
            {
                sfs.Send(new ExtensionRequest(ConstantData.EXT_TOP_VIP, data));
            }
        }
        else
        {
            // Builds each item the same way as OnExtTopVipResponse. Index i is the 0-based rank
            // passed to SetTopText, so the cached order must be the rank order.
            for (int i = 0; i < LobbyManager.Instance.TopVipItems.Count; i++)
            {
                TopVipEntity vipEntity = LobbyManager.Instance.TopVipItems[i];
                GameObject topVipItem = Instantiate(topVipItemPrefabs);
                TopVipItemScript vipItemScript = topVipItem.GetComponent<TopVipItemScript>();
                vipItemScript.SetTopText(i);             
                vipItemScript.panelAvatar.GetComponent<AvatarScript>().LoadAvatar(vipEntity.avatar, vipEntity.avatarType);
                vipItemScript.textMoney.text = TextUtils.FormatMoneyWithAbbreviateNumber(vipEntity.money);
                vipItemScript.textName.text = TextUtils.FormatName(vipEntity.playerName, 17);
                topVipItem.transform.SetParent(topVipContentPanel, false);
            }
        }

        // safe click receive
        paneInbox.GetComponent<MailScript>().SetOnReceiveCallback((int safeId) =>
        {
            ISFSObject receiveData = CommonUtils.SFSDataParam();
            receiveData.PutInt("safeId", safeId);
            sfs.Send(new ExtensionRequest(ConstantData.EXT_SAFE_RECEIVE, receiveData));
        });
        
        //Load buddy notify
        if(LobbyManager.Instance.IsNewBuddyNotice)
        {
            UpdateNotifyBuddy();
        }
    }

    // display avatar, name, chips
    IEnumerator InitUserProfile()
    {
        // Requires LobbyManager.Instance.UserProfile to be set. Everything up to the final yield
        // runs inside the StartCoroutine call itself, so the header and profile panel are filled
        // before the caller continues. The money value is pushed as a GUI event rather than
        // written to a text field here.
        GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_USER_VARIABLE_UPDATE_MONEY
            , LobbyManager.Instance.UserProfile.money);
        // update inbox and free chip notification
        UpdateInboxNumber();
        UpdateFreeChipNumber();

        // The header uses a length argument of 15; OnLoadName ignores a null or empty result and
        // leaves the previous text in place.
        OnLoadName(TextUtils.FormatName(LobbyManager.Instance.UserProfile.fullName, 15), textPlayerName);

        panelAvatar.GetComponent<AvatarScript>().LoadAvatar(LobbyManager.Instance.UserProfile.avatar
            , LobbyManager.Instance.UserProfile.avatarType);

        OnLoadVipIcon(ServerConnection.Instance.GetUserVip(), imageVipIcon);
        // onload profile
        profileController.SetAvatarList(avatarsSprite, LobbyManager.Instance.UserProfile.avatarType);
        profileController.SetAvatar(LobbyManager.Instance.UserProfile.avatar, LobbyManager.Instance.UserProfile.avatarType);
        profileController.SetName(LobbyManager.Instance.UserProfile.fullName);
        profileController.SetID(LobbyManager.Instance.UserProfile.userId);
        // Selecting an avatar only previews it locally from avatarsSprite[idx], so idx must be a
        // valid index. Only the change-avatar callback below contacts the server, and its reply
        // updates the header in OnExtChangeAvatarResponse.
        profileController.SetOnSelectedCallback((int idx) =>
        {
            profileController.panelAvatar.GetComponent<AvatarScript>().SetAvatarBySprite(avatarsSprite[idx]);
        });
        OnLoadVipIcon(ServerConnection.Instance.GetUserVip(), profileController.imageVipIcon);
        profileController.SetOnChangeAvatar((int idx) =>
        {
            // These two requests use a fresh SFSObject instead of CommonUtils.SFSDataParam() as
            // the other requests do, so each carries only the single key put into it.
            ISFSObject data = new SFSObject();
            data.PutInt(UserDef.USER_AVATAR_TYPE_VARIABLE, idx);
            sfs.Send(new ExtensionRequest(ConstantData.EXT_CHANGE_AVATAR, data));
        });
        profileController.SetOnChangeName((string name) =>
        {
            ISFSObject data = new SFSObject();
            data.PutUtfString("name", name);
            sfs.Send(new ExtensionRequest(ConstantData.EXT_CHANGE_NAME, data));
        });
        // Nothing runs after this wait; it only makes the method a valid coroutine.
        yield return new WaitForFixedUpdate();
    }

    // process mail
    public void GetMail()
    {
        // Requests the list of safes sent by friends. OnExtGetSafeFromFriend handles the reply;
        // OnExtSafeReceive calls this again after a receive so the inbox is refreshed.
        ISFSObject data = CommonUtils.SFSDataParam();
        sfs.Send(new ExtensionRequest(ConstantData.EXT_SAFE_GET_FROM_FRIEND, data));
    }
    #region JLR

    private void AutoJLR()
    {
        // Sent from Start with the loading overlay already shown.
        ISFSObject data = CommonUtils.SFSDataParam();
        sfs.Send(new ExtensionRequest(ConstantData.EXT_ROOM_AUTO_JOIN_LAST_ROOM, data));
    }

    #endregion

    // Update is called once per frame
    void Update()
    {
        if (sfs != null)
        {
            // Queued SmartFox events are dispatched from ProcessEvents, once per frame, so every
            // SmartFox handler in this class runs inside Update on the main thread.
            sfs.ProcessEvents();
        }

        #region Scroll

        if (_isArrowDown)
            ScrollDown();
        else if (_isArrowUp)
            ScrollUp();

        #endregion

        // The horizontal flags are checked independently of the vertical ones, so one vertical and
        // one horizontal scroll can both run in the same frame.
        if (_isArrowLeft)
            ScrollLeft();
        else if (_isArrowRight)
            ScrollRight();

    }

    public void HandleResponseEvent(BaseEvent evt)
    {
        // Events with a null or empty type are dropped. Of the event types registered in
        // RegisterSFSEvent, only extension responses and room joins reach a handler.
        string evtType = evt.Type;
        if (string.IsNullOrEmpty(evtType))
        {
            return;
        }
        
        if (evtType.Equals(SFSEvent.EXTENSION_RESPONSE))
        {
            OnExtensionResponse(evt);
        }
        else if (evtType.Equals(SFSEvent.ROOM_JOIN))
        {
            OnRoomJoin(evt);
        }
    }

    private void OnRoomGroupSubcribe(BaseEvent evt)
    {

    }

    public void OnRoomJoin(BaseEvent evt)
    {
        // The SmartFox ROOM_JOIN event carries the joined room under "room". Lobby rooms are
        // ignored. For game rooms all listeners are removed first so that no lobby handler runs
        // while the game scene, chosen by the room's group id, loads.
        Room roomJoin = (Room)evt.Params["room"];
        if (roomJoin.IsGame)
        {
            sfs.RemoveAllEventListeners();

            string gameNameScene = LobbyManager.Instance.GetSceneGame(roomJoin.GroupId);
            if (!string.IsNullOrEmpty(gameNameScene))
            {
                SceneLoader.LoadScene(gameNameScene);
            }
        }
    }

    private void OnRoomGroupSubcribeError(BaseEvent evt)
    {

    }

    private void OnInvationResponse(BaseEvent evt)
    {

    }

    private void OnExtensionResponse(BaseEvent evt)
    {
        // SmartFox extension responses carry the command name under "cmd" and the payload under
        // "params". Commands that match no branch are ignored.
        string cmd = (string)evt.Params["cmd"];
        SFSObject dataObject = (SFSObject)evt.Params["params"];

        if (cmd.Equals(ConstantData.GET_LISTGAME))
        {
            ShowListGame(dataObject);
        }
        else if (cmd.Equals(ConstantData.GET_PROFILE_CMD))
        {
            UpdateUserProfile(dataObject);
        }
        else if (cmd.Equals(ConstantData.EXT_ROOM_AUTO_JOIN))
        {
            AutoJoinRoom(dataObject);
        }
        else if (cmd.Equals(ConstantData.EXT_ROOM_GROUP_SUBSCRIBE))
        {
            OnExtRoomGroupSubcribe(dataObject);
        }
        else if (cmd.Equals(ConstantData.EXT_ROOM_GROUP_UNSUBSCRIBE))
        {
            OnExtRoomGroupUnSubcribe(dataObject);
        }
        else if (cmd.Equals(ConstantData.EXT_TOP_VIP))
        {
            OnExtTopVipResponse(dataObject);
        }
        else if (cmd.Equals(ConstantData.EXT_CHANGE_AVATAR))
        {
            OnExtChangeAvatarResponse(dataObject);
        }
        else if (cmd.Equals(ConstantData.EXT_CHANGE_NAME))
        {

            OnExtChangeNameResponse(dataObject);
        }
        else if (cmd.Equals(ConstantData.EXT_SAFE_GET_FROM_FRIEND))
        {

            OnExtGetSafeFromFriend(dataObject);
        }
        else if (cmd.Equals(ConstantData.EXT_SAFE_RECEIVE))
        {
            OnExtSafeReceive(dataObject);
        }
        else if (cmd.Equals(ConstantData.EXT_AUTO_UPDATE_MONEY))
        {
            OnExtAutoUpdateMoney(dataObject);
        }
        else if (cmd.Equals(ConstantData.CMD_RECEIVE_DAILY_GIFT))
        {
            panelDailyGift.GetComponent<DailyLoginMain>().onExtensionResponse(evt);
            // After a daily-gift reply the daily-login button in the free-chip panel is greyed.
            // The button is found by child-object names, so renaming those objects makes Find
            // return null and this line throw.
            panelFreeChip.transform.Find("PanelDailyReward").Find("ButtonGetDailyLogin").GetComponent<Image>().color = Color.gray;
        }
        else if (cmd.Equals(ConstantData.EXT_AUTO_BONUS_NEW_ACC))
        {
            OnExtAutoBonusNewAcc(dataObject);
        }
        else if (cmd.Equals(ConstantData.EXT_AUTO_NOTIFY_INGAME))
        {
            OnExtAutoNotifyIngame(dataObject);
        }
        else if (cmd == ConstantData.CMD_FREE_CHIP_INFO || cmd == ConstantData.CMD_RECEIVE_FREE_CHIP ||
            cmd == ConstantData.CMD_RECEIVE_GIFT_CODE || cmd.Equals(ConstantData.CMD_DAILY_LOGIN_INFO))
        {
            // These four commands are forwarded as raw events to both the free-chip and
            // daily-login panels, so each panel has to pick out the commands it cares about.
            panelFreeChip.GetComponent<FreeChipMain>().onExtensionResponse(evt);
            panelDailyGift.GetComponent<DailyLoginMain>().onExtensionResponse(evt);
        }
    }

    #region OnExtAutoNotifyIngame

    /// <summary>
    /// Always show when user login success once time in the day.
    /// </summary>
    /// <param name="dataObject"></param>
    private void OnExtAutoNotifyIngame(SFSObject dataObject)
    {
        // Shows the text only when the error code is 0 and the "data" object contains "content".
        // Any other reply is silently dropped.
        int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        if (errorCode == 0)
        {
            SFSObject dataResponse = (SFSObject)dataObject.GetSFSObject("data");
            if (dataResponse != null && dataResponse.ContainsKey(@"content"))
            {
                string content = dataResponse.GetUtfString(@"content");
                ShowNotify(content);
            }
        }
    }

    private void ShowNotify(string content)
    {
        GameObject gameObj = Instantiate(ingameNotifyPrefab);
        gameObj.GetComponent<IngameNotifyController>().Show(content, 1);

        gameObj.transform.SetParent(canvasMain.transform, false);
    }

    #endregion

    #region OnExtAutoBonusNewAcc

    /// <summary>
    /// new user up level show padding
    /// </summary>
    /// <param name="dataObject"></param>
    private void OnExtAutoBonusNewAcc(SFSObject dataObject)
    {
        // Only a successful reply with "moneyBonus" has an effect: a chip-fall animation at the
        // world origin and a popup showing the formatted amount inserted into the localized
        // template.
        int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        if (errorCode == 0)
        {
            SFSObject dataResponse = (SFSObject)dataObject.GetSFSObject("data");
            if (dataResponse != null && dataResponse.ContainsKey("moneyBonus"))
            {
                ShowChipFall(Vector3.zero);
                long moneyBonus = dataResponse.GetLong("moneyBonus");
                GameObject gameObj = Instantiate(popupError);
                gameObj.GetComponent<PopupErrorScript>().SetTitle(LanguageHelper.GetText(LanguageHelper.NOTICE, "Notice"));
                gameObj.GetComponent<PopupErrorScript>().SetMessage(string.Format(LanguageHelper.GetText(LanguageHelper.DAILY_LOGIN_RECEIVE_SUCCESS, "You have received {0} chips"), TextUtils.FormatMoney(moneyBonus)));
                gameObj.transform.SetAsLastSibling();
                gameObj.transform.SetParent(canvasMain.transform, false);
            }
        }        
    }

    #endregion

    #region OnExtAutoUpdateMoney

    /// <summary>
    /// user bank money.
    /// </summary>
    /// <param name="dataObject"></param>
    private void OnExtAutoUpdateMoney(SFSObject dataObject)
    {
        int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        if (errorCode == 0)
        {
            SFSObject dataResponse = (SFSObject)dataObject.GetSFSObject("data");
            if (dataResponse != null && dataResponse.ContainsKey(UserDef.USER_MONEY_VARIABLE))
            {
            }
        }
    }
    #endregion

    #region GET_LISTGAME

    /// <summary>
    /// Appends one item per game name under listGameContentPanel without clearing existing
    /// children. The names are not stored in LobbyManager.Instance.Games here, so the
    /// cache-or-request branch in GetDataInfo is not filled by this handler.
    /// </summary>
    private void ShowListGame(SFSObject dataObject)
    {
        int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        if (errorCode == 0)
        {
            SFSObject dataResponse = (SFSObject)dataObject.GetSFSObject("data");
            SFSArray games = (SFSArray)dataResponse.GetSFSArray("games");
            if (games != null)
            {
                for (int i = 0; i < games.Size(); i++)
                {
                    InitGameItem(games.GetUtfString(i));
                }
            }
        }
    }

    private void InitGameItem(string gameName)
    {

        // Null or empty names create no item.
        if (!string.IsNullOrEmpty(gameName))
        {
            GameObject gameItemObj = Instantiate(gameItemPrefab);
            // GameItemController is fetched from this controller's own GameObject, not from the
            // new item, so that component must sit beside this script.
            GetComponent<GameItemController>().SetGameItem(gameName
                , gameItemObj.GetComponent<GameItemScript>().imageBackground
                , gameItemObj.GetComponent<GameItemScript>().imageGameName);

            if (LobbyManager.Instance.IsGameHighlight(gameName))
            {
                gameItemObj.GetComponent<GameItemScript>().SetHasHighligh(true);
            }
            // The game name is also the room-group id sent when the item is clicked, so the names
            // from the server must match the group ids.
            gameItemObj.GetComponent<Button>().onClick.AddListener(() => OnClickSubcribeRoomGroup(gameName));
            gameItemObj.transform.SetParent(listGameContentPanel, false);
        }   
    }
    #endregion

    public void callserver()
    {
    }

    #region GET_PROFILE
    /// <summary>
    /// Copies each field only when its key is present; missing keys leave UserProfileEntity's
    /// defaults. Storing the result in LobbyManager means that, on later lobby loads, GetDataInfo
    /// takes the cached path instead of sending a new request.
    /// </summary>
    private void UpdateUserProfile(SFSObject dataObject)
    {
        int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        if (errorCode == 0)
        {
            SFSObject dataResponse = (SFSObject)dataObject.GetSFSObject("data");
            UserProfileEntity userProfile = new UserProfileEntity();
            if (dataResponse.ContainsKey(UserDef.USER_ID_VARIABLE))
            {
                userProfile.userId = dataResponse.GetInt(UserDef.USER_ID_VARIABLE);
            }
            if (dataResponse.ContainsKey(UserDef.USER_AVATAR_VARIABLE))
            {
                userProfile.avatar = dataResponse.GetUtfString(UserDef.USER_AVATAR_VARIABLE);
            }
            if (dataResponse.ContainsKey(UserDef.USER_AVATAR_TYPE_VARIABLE))
            {
                userProfile.avatarType = dataResponse.GetInt(UserDef.USER_AVATAR_TYPE_VARIABLE);
            }
            if (dataResponse.ContainsKey(UserDef.USER_VIP_VARIABLE))
            {
                userProfile.vip = dataResponse.GetInt(UserDef.USER_VIP_VARIABLE);
            }
            if (dataResponse.ContainsKey(UserDef.USER_IS_FREE_UPDATE_NAME_VARIABLE))
            {
                userProfile.isFreeUpdateName = dataResponse.GetBool(UserDef.USER_IS_FREE_UPDATE_NAME_VARIABLE);
            }
            if (dataResponse.ContainsKey(UserDef.USER_FULL_NAME_VARIABLE))
            {
                userProfile.fullName = dataResponse.GetUtfString(UserDef.USER_FULL_NAME_VARIABLE);
            }
            if (dataResponse.ContainsKey(UserDef.USER_MONEY_VARIABLE))
            {
                userProfile.money = dataResponse.GetLong(UserDef.USER_MONEY_VARIABLE);
            }
            if (dataResponse.ContainsKey(UserDef.USER_VIP_POINT_VARIABLE))
            {
                userProfile.vipPoint = dataResponse.GetLong(UserDef.USER_VIP_POINT_VARIABLE);
            }
            if (dataResponse.ContainsKey(UserDef.USER_NEXT_POINT_VARIABLE))
            {
                userProfile.nextPoint = dataResponse.GetLong(UserDef.USER_NEXT_POINT_VARIABLE);
            }
            if (dataResponse.ContainsKey(UserDef.USER_REWARDS_NUMBER_VARIABLE))
            {
                userProfile.rewardsNumber = dataResponse.GetInt(UserDef.USER_REWARDS_NUMBER_VARIABLE);
            }
            if (dataResponse.ContainsKey(UserDef.USER_INBOX_NUMBER_VARIABLE))
            {
                userProfile.inboxNumber = dataResponse.GetInt(UserDef.USER_INBOX_NUMBER_VARIABLE);
            }            
            LobbyManager.Instance.UserProfile = userProfile;
            StartCoroutine(InitUserProfile());
        }
    }

    /// <summary>
    /// Updates only the bottom bar that is currently active; if neither is active, nothing changes.
    /// A count of 3 shows the badge with "3"; 0 or less hides it and clears the text. SetBottomBar
    /// also schedules this method by its name string, so renaming it breaks that schedule silently.
    /// </summary>
    public void UpdateFreeChipNumber()
    {
        int number = ServerConnection.Instance.GetRewardNumber();
        if (bottomBar.activeSelf)
        {
            if (number > 0)
            {
                bottomBar.transform.Find("ButtonFreeChip").Find("NotificationFreeChip").gameObject.SetActive(true);
                bottomBar.transform.Find("ButtonFreeChip").Find("NotificationFreeChip").Find("TextNumber").GetComponent<Text>().text = number.ToString();
            }
            else
            {
                bottomBar.transform.Find("ButtonFreeChip").Find("NotificationFreeChip").gameObject.SetActive(false);
                bottomBar.transform.Find("ButtonFreeChip").Find("NotificationFreeChip").Find("TextNumber").GetComponent<Text>().text = string.Empty;
            }
        }
        else if (bottomBarNoShop.activeSelf)
        {
            if (number > 0)
            {
                bottomBarNoShop.transform.Find("ButtonFreeChip").Find("NotificationFreeChip").gameObject.SetActive(true);
                bottomBarNoShop.transform.Find("ButtonFreeChip").Find("NotificationFreeChip").Find("TextNumber").GetComponent<Text>().text = number.ToString();
            }
            else
            {
                bottomBarNoShop.transform.Find("ButtonFreeChip").Find("NotificationFreeChip").gameObject.SetActive(false);
                bottomBarNoShop.transform.Find("ButtonFreeChip").Find("NotificationFreeChip").Find("TextNumber").GetComponent<Text>().text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Same rules as UpdateFreeChipNumber, applied to the inbox badge under
    /// ButtonParentInbox/ButtonInbox. The count comes from ServerConnection, not from the GUI
    /// event's value. This method is also scheduled by name in SetBottomBar.
    /// </summary>
    public void UpdateInboxNumber()
    {
        int number = ServerConnection.Instance.GetInboxNumber();

        if(bottomBar.activeSelf)
        {
            if (number > 0)
            {
                bottomBar.transform.Find("ButtonParentInbox").Find("ButtonInbox").Find("NotificationInbox").gameObject.SetActive(true);
                bottomBar.transform.Find("ButtonParentInbox").Find("ButtonInbox").Find("NotificationInbox").Find("TextNumber").GetComponent<Text>().text = number.ToString();
            }
            else
            {
                bottomBar.transform.Find("ButtonParentInbox").Find("ButtonInbox").Find("NotificationInbox").gameObject.SetActive(false);
                bottomBar.transform.Find("ButtonParentInbox").Find("ButtonInbox").Find("NotificationInbox").Find("TextNumber").GetComponent<Text>().text = string.Empty;
            }
        }
        else if(bottomBarNoShop.activeSelf)
        {
            if (number > 0)
            {
                bottomBarNoShop.transform.Find("ButtonParentInbox").Find("ButtonInbox").Find("NotificationInbox").gameObject.SetActive(true);
                bottomBarNoShop.transform.Find("ButtonParentInbox").Find("ButtonInbox").Find("NotificationInbox").Find("TextNumber").GetComponent<Text>().text = number.ToString();
            }
            else
            {
                bottomBarNoShop.transform.Find("ButtonParentInbox").Find("ButtonInbox").Find("NotificationInbox").gameObject.SetActive(false);
                bottomBarNoShop.transform.Find("ButtonParentInbox").Find("ButtonInbox").Find("NotificationInbox").Find("TextNumber").GetComponent<Text>().text = string.Empty;
            }
        }       
    }

    /// <summary>
    /// Handles three outcomes of an automatic join. Code 0 does nothing here and leaves the loading
    /// overlay up. Code 20 branches on whether the group is an auto-join game. Any other code hides
    /// the overlay and shows an error popup that returns to HiloLobbyScene.
    /// </summary>
    private void AutoJoinRoom(SFSObject dataObject)
    {
        int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        if (errorCode == 0)
        {

        }
        else if (errorCode == 20)
        {
            SFSObject dataResponse = (SFSObject)dataObject.GetSFSObject("data");
            // Without a "groupId" in the reply, or for a game that is not an auto-join game, the
            // user goes straight to HiloLobbyScene.
            if (dataResponse != null && dataResponse.ContainsKey("groupId"))
            {
                string groupId = dataResponse.GetUtfString("groupId");

                if (LobbyManager.Instance.IsGameAutoJr(groupId))
                {
                    if (sfs != null)
                    {
                        ISFSObject data = CommonUtils.SFSDataParam();
                        data.PutUtfString("groupId", groupId);
                        // The unsubscribe reply reaches OnExtRoomGroupUnSubcribe, which hides the
                        // loading overlay on success.
                        sfs.Send(new ExtensionRequest(ConstantData.EXT_ROOM_GROUP_UNSUBSCRIBE, data));
                    }

                    // The popup is chosen by VIP level. With auto_level 2, a user at level 3 gets
                    // the buy/free-chip choice, while a user at level 1 gets the single free-chip
                    // error popup.
                    if (ServerConnection.Instance.GetUserVip() >= LobbyManager.Instance.UserConfig.auto_level)
                    {
                        GameObject gameObj = Instantiate(popupCommonPrefab);

                        gameObj.GetComponent<PopupCommonScript>().SetMessage(LanguageHelper.GetText(LanguageHelper.BUY_CHIP_TO_CONTINUE, "Buy chip to continue"));
                        gameObj.GetComponent<PopupCommonScript>().SetNegativeLabel(LanguageHelper.GetText(LanguageHelper.FREE_CHIP, "Free chip"));
                        gameObj.GetComponent<PopupCommonScript>().SetPositiveLabel(LanguageHelper.GetText(LanguageHelper.BUY_CHIP, "Buy chip"));
                        gameObj.GetComponent<PopupCommonScript>().SetTitle(LanguageHelper.GetText(LanguageHelper.NOTICE, "Notice"));

                        // Only NEGATIVE and POSITIVE are handled, and each one destroys the popup;
                        // any other event type leaves it open.
                        gameObj.GetComponent<PopupCommonScript>().SetEventCallback((evtType) =>
                        {
                            switch (evtType)
                            {
                                case PopupCommonScript.EventType.NEGATIVE:
                                    panelFreeChip.GetComponent<FreeChipMain>().open();
                                    Destroy(gameObj);
                                    break;
                                case PopupCommonScript.EventType.POSITIVE:
                                    OpenBomMau();
                                    Destroy(gameObj);
                                    break;
                            }
                        });

                        gameObj.transform.SetParent(canvasMain.transform, false);
                    }
                    else
                    {
                        GameObject gameObj = Instantiate(popupError);
                        gameObj.GetComponent<PopupErrorScript>().SetTitle(LanguageHelper.GetText(LanguageHelper.NOTICE, "Notice"));
                        gameObj.GetComponent<PopupErrorScript>().SetMessage("Get more chips to continue");
                        gameObj.GetComponent<PopupErrorScript>().SetOnCallback(() =>
                        {
                            panelFreeChip.GetComponent<FreeChipMain>().open();
                        });
                        gameObj.transform.SetAsLastSibling();
                        gameObj.transform.SetParent(canvasMain.transform, false);
                    }
                }
                else
                {
                    ShowLoading(false);
                    SceneLoader.LoadScene("HiloLobbyScene");
                }
            }
            else
            {
                ShowLoading(false);
                SceneLoader.LoadScene("HiloLobbyScene");
            }
        }
        else
        {
            ShowLoading(false);
            GameObject gameObj = Instantiate(popupError);
            gameObj.GetComponent<PopupErrorScript>().SetTitle(LanguageHelper.GetText(LanguageHelper.NOTICE, "Notice"));
            // The message is built by LanguageHelper.GetErrText from the numeric code and the
            // server's error message.
            gameObj.GetComponent<PopupErrorScript>().SetMessage(LanguageHelper.GetErrText(errorCode, dataObject.GetUtfString(ConstantData.EXT_ERROR_MSG)));
            gameObj.GetComponent<PopupErrorScript>().SetOnCallback(() =>
            {
                SceneLoader.LoadScene("HiloLobbyScene");
            });
            gameObj.transform.SetParent(canvasMain.transform, false);
        }
    }

    private void OnExtRoomGroupSubcribe(SFSObject dataObject)
    {
        // On success the loading overlay stays up, because HandleSubcribeSuccess goes on to a join
        // request or a scene load. On failure it is hidden and an error popup with an empty
        // callback is shown.
        int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        if (errorCode == 0)
        {
            SFSObject dataResponse = (SFSObject)dataObject.GetSFSObject("data");
            string groupId = dataResponse.GetUtfString("groupId");
            HandleSubcribeSuccess(groupId);
        }
        else
        {
            ShowLoading(false);
            GameObject gameObj = Instantiate(popupError);
            gameObj.GetComponent<PopupErrorScript>().SetTitle(LanguageHelper.GetText(LanguageHelper.NOTICE, "Notice"));
            gameObj.GetComponent<PopupErrorScript>().SetMessage(LanguageHelper.GetErrText(errorCode, dataObject.GetUtfString(ConstantData.EXT_ERROR_MSG)));
            gameObj.GetComponent<PopupErrorScript>().SetOnCallback(() =>
            {

            });
            gameObj.transform.SetParent(canvasMain.transform, false);
        }
    }

    private void OnExtRoomGroupUnSubcribe(SFSObject dataObject)
    {
        // Only a successful reply hides the overlay; a failed unsubscribe leaves it showing.
        int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        if (errorCode == 0)
        {
            ShowLoading(false);
        }
    }

    #endregion

    #region GET_TOP_VIP

    private void OnExtTopVipResponse(SFSObject dataObject)
    {
        // Items are appended to topVipContentPanel in array order, with i as the 0-based rank. The
        // entries are not written to LobbyManager.Instance.TopVipItems here.
        int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        if (errorCode == 0)
        {
            SFSObject dataResponse = (SFSObject)dataObject.GetSFSObject("data");
            SFSArray lVip = (SFSArray)dataResponse.GetSFSArray("lVip");
            if (lVip != null)
            {
                for (int i = 0; i < lVip.Size(); i++)
                {
                    ISFSObject itemsVip = lVip.GetSFSObject(i);
                    GameObject topVipItem = Instantiate(topVipItemPrefabs);
                    TopVipItemScript vipItemScript = topVipItem.GetComponent<TopVipItemScript>();
                    int avatarType = itemsVip.GetInt("avatarType");
                    string avatarUrl = itemsVip.GetUtfString("avatar");
                    string name = itemsVip.GetUtfString("fullName");
                    long money = itemsVip.GetLong("money");
                    vipItemScript.SetTopText(i);                   
                    vipItemScript.panelAvatar.GetComponent<AvatarScript>().LoadAvatar(avatarUrl, avatarType);
                    vipItemScript.textMoney.text = TextUtils.FormatMoneyWithAbbreviateNumber(money);
                    vipItemScript.textName.text = TextUtils.FormatName(name, 17);
                    topVipItem.transform.SetParent(topVipContentPanel, false);
                }
            }
        }
    }

    #endregion

    #region CHANGE AVATAR
    private void OnExtChangeAvatarResponse(SFSObject dataObject)
    {
        // Only the header avatar is reloaded from the server's reply, since the profile panel
        // already shows the chosen sprite.
        int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        if (errorCode == 0)
        {
            SFSObject dataResponse = (SFSObject)dataObject.GetSFSObject("data");
            int avatarType = dataResponse.GetInt("avatarType");
            string avatarUrl = dataResponse.GetUtfString("avatar");
            panelAvatar.GetComponent<AvatarScript>().LoadAvatar(avatarUrl, avatarType);
        }
    }
    #endregion

    #region CHANGE_NAME
    private void OnExtChangeNameResponse(SFSObject dataObject)
    {
        // On success the new name is applied to the header (length argument 15), the profile panel
        // and the cached profile, and the free-rename notice is refreshed from ServerConnection.
        int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        if (errorCode == 0)
        {
            SFSObject dataResponse = (SFSObject)dataObject.GetSFSObject("data");
            string name = dataResponse.GetUtfString("name");

            OnLoadName(TextUtils.FormatName(name, 15), textPlayerName);
            profileController.SetName(name);
            profileController.SetNoticeChangeName(ServerConnection.Instance.IsFreeChangeName());
            LobbyManager.Instance.UserProfile.fullName = name;
        }
        else
        {
            GameObject gameObj = Instantiate(popupError);
            gameObj.GetComponent<PopupErrorScript>().SetTitle(LanguageHelper.GetText(LanguageHelper.NOTICE, "Notice"));
            gameObj.GetComponent<PopupErrorScript>().SetMessage(LanguageHelper.GetErrText(errorCode, dataObject.GetUtfString(ConstantData.EXT_ERROR_MSG)));
            // Confirming the error popup reopens the change-name panel so the user can try another
            // name.
            gameObj.GetComponent<PopupErrorScript>().SetOnCallback(() =>
            {
                panelChangeName.SetActive(true);
            });
            gameObj.transform.SetParent(canvasMain.transform, false);
        }
    }
    #endregion

    #region EXT_SAFE_GET_FROM_FRIEND

    private void OnExtGetSafeFromFriend(SFSObject dataObject)
    {
        // A successful reply with no "data" or no "listSafe" still produces an empty list, so the
        // inbox is cleared. The GUI event then makes OnGUINotify call UpdateInboxNumber, which
        // reads its count from ServerConnection rather than from listMail.Count.
        int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        if (errorCode == 0)
        {
            SFSObject dataResponse = (SFSObject)dataObject.GetSFSObject("data");
            List<MailEntity> listMail = new List<MailEntity>();
            if (dataResponse != null && dataResponse.ContainsKey("listSafe"))
            {
                ISFSArray arraySafe = dataResponse.GetSFSArray("listSafe");
                for (int i = 0; i < arraySafe.Size(); i++)
                {
                    listMail.Add(MailEntity.Create(arraySafe.GetSFSObject(i)));
                }
            }

            //update list
            if (paneInbox != null)
            {
                paneInbox.GetComponent<MailScript>().SetData(listMail);
            }
            // save notify
            GUIManager.Instance.NotifyGUIEvent(GUIEvent.GUI_USER_VARIABLE_UPDATE_INBOX, listMail.Count);
        }
    }
    #endregion

    #region EXT_SAFE_RECEIVE

    /// <summary>
    /// receive mail
    /// </summary>
    /// <param name="dataObject"></param>
    private void OnExtSafeReceive(SFSObject dataObject)
    {
        // Only a successful reply with "moneySafe" has an effect: the chip animation, a fresh mail
        // request, and a popup with the amount. Closing the popup disables the inbox's receive
        // button.
        int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        if (errorCode == 0)
        {
            SFSObject dataResponse = (SFSObject)dataObject.GetSFSObject("data");
            if (dataResponse != null && dataResponse.ContainsKey("moneySafe"))
            {
                ShowChipFall(Vector3.zero);
                GetMail();
                string popMessage = string.Format(LanguageHelper.GetText(LanguageHelper.DAILY_LOGIN_RECEIVE_SUCCESS, "You have received {0} chips"), TextUtils.FormatMoney(dataResponse.GetLong("moneySafe")));
                GameObject gameObj = Instantiate(popupError);
                gameObj.GetComponent<PopupErrorScript>().SetTitle(LanguageHelper.GetText(LanguageHelper.NOTICE, "Notice"));
                gameObj.GetComponent<PopupErrorScript>().SetMessage(popMessage);
                gameObj.GetComponent<PopupErrorScript>().SetOnCallback(() =>
                {
                    paneInbox.GetComponent<MailScript>().buttonReceive.interactable = false;
                });
                gameObj.transform.SetParent(canvasMain.transform, false);
            }
        }

    }
    #endregion
    #region HANDLE

    private void HandleSubcribeSuccess(string groupId)
    {
        // If LobbyManager.InitGame returns false nothing happens, and the loading overlay shown by
        // OnClickSubcribeRoomGroup stays up. A group with no lobby scene also stops here.
        if (LobbyManager.Instance.InitGame(groupId))
        {
            string gameScene = LobbyManager.Instance.GetSceneGame(groupId);
            string gameLobbyScene = LobbyManager.Instance.GetSceneGameLobby(groupId);

            if (string.IsNullOrEmpty(gameLobbyScene))
            {
                return;
            }

            if (!string.IsNullOrEmpty(gameScene))
            {
                //if game no jr check vipjr to joinLast room
                if (LobbyManager.Instance.IsGameAutoJr(groupId))
                {
                    ISFSObject data = CommonUtils.SFSDataParam();
                    sfs.Send(new ExtensionRequest(ConstantData.EXT_ROOM_AUTO_JOIN, data));
                }
                else if (ServerConnection.Instance.GetUserVip() <= LobbyManager.Instance.UserConfig.user_vip_autojr)
                {
                    ISFSObject data = CommonUtils.SFSDataParam();
                    sfs.Send(new ExtensionRequest(ConstantData.EXT_ROOM_AUTO_JOIN, data));
                }
                else
                {
                    SceneLoader.LoadScene(gameLobbyScene);
                }
            }
            else
            {
                SceneLoader.LoadScene(gameLobbyScene);
            }
        }
    }
    #endregion

    #region CLICK LIST BUTTONS

    public void OnClickShanKoeMeeGame()
    {
        // Fixed group ids for the buttons wired in the inspector. They have to match the server's
        // room-group names.
        OnClickSubcribeRoomGroup("shankoemee");
    }
    public void OnClickHiloGame()
    {
        OnClickSubcribeRoomGroup("hilo");
    }
    public void OnClickBauCuaGame()
    {
        OnClickSubcribeRoomGroup("baucua");
    }
    public void OnClickBugyiGame()
    {
        OnClickSubcribeRoomGroup("bugyi");
    }

    public void OnClickSubcribeRoomGroup(string groupId)
    {
        // The overlay is shown before sending. It is hidden by the error branch of
        // OnExtRoomGroupSubcribe, by a successful unsubscribe, or when the scene changes.
        ShowLoading(true);
        ISFSObject data = CommonUtils.SFSDataParam();
        data.PutUtfString("groupId", groupId);
        sfs.Send(new ExtensionRequest(ConstantData.EXT_ROOM_GROUP_SUBSCRIBE, data));
    }

    #endregion

    public void ShowLoading(bool isShow)
    {
        // Moving the overlay to the last sibling draws it above anything added to the same parent
        // after it. It does nothing when panelLoading is unassigned.
        if (panelLoading != null)
        {
            panelLoading.transform.SetAsLastSibling();
            panelLoading.GetComponent<LoadingController>().ShowLoading(isShow);
        }
    }

    IEnumerator LoadScene(string scene)
    {
        ShowLoading(false);
        // Uses real time, so the short delay still passes when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(0.1f);
        SceneLoader.LoadScene(scene);
    }

    #region OnClickTopVipItem

    public void OnTopVipItemClicked()
    {
    }

    #endregion

    #region onScroll

    private bool IsShowButtonArrow()
    {
        // The arrows are used only when the list holds more than four items: 4 children gives
        // false, 5 gives true.
        return (listGameContentPanel.childCount > 4);
    }

    /// <summary>
    /// A ScrollRect vertical position of 1 is the top and 0 is the bottom. The up arrow shows below
    /// 0.99 and the down arrow above 0.1, so at 0.5 both show. With four or fewer items the arrows
    /// are left in whatever state they already have.
    /// </summary>
    public void ToogleShowHideButtonArrow()
    {
        if (IsShowButtonArrow())
        {
            // check max scroll down listgame
            if (scrollViewGameList.GetComponent<ScrollRect>().verticalNormalizedPosition < 0.99)
            {
                buttonArrowUp.gameObject.SetActive(true);
            }
            else
            {
                buttonArrowUp.gameObject.SetActive(false);
            }
            // check max scroll up listgame
            if (scrollViewGameList.GetComponent<ScrollRect>().verticalNormalizedPosition > 0.1)
            {
                buttonArrowDown.gameObject.SetActive(true);
            }
            else
            {
                buttonArrowDown.gameObject.SetActive(false);

            }
        }
    }

    #endregion

    public void OnButtonSafeClicked()
    {
        // The active scene's name is stored through SetPreviousScene before switching.
        LobbyManager.Instance.SetPreviousScene(SceneManager.GetActiveScene().name);
        SceneLoader.LoadScene("SafeScene");
    }

    public void OnButtonFriendClicked()
    {
        LobbyManager.Instance.SetPreviousScene(SceneManager.GetActiveScene().name);
        SceneLoader.LoadScene("BuddyScene");
    }

    public void OpenBomMau()
    {
        int channelCount = LobbyManager.Instance.BomMauChanelInfos.Count;

        // Users without the flag from GetIsMau, or sessions with no channel info, get the
        // free-chip panel instead of BomMauScene.
        if (!(ServerConnection.Instance.GetIsMau()) || channelCount == 0)
        {
            panelFreeChip.GetComponent<FreeChipMain>().open();
        }
        else
        {
            LobbyManager.Instance.SetPreviousScene(SceneManager.GetActiveScene().name);
            SceneLoader.LoadScene("BomMauScene");
        }
    }

    #region ANIMATION

    IEnumerator DownloadAvatar(string url, Image image)
    {
        // Waits for the download to finish, then wraps the whole texture in a sprite with its
        // pivot at the bottom-left corner (0, 0).
        WWW www = new WWW(url);
        yield return www;
        // assign texture
        image.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 00));
    }

    #region ANIMATION
    IEnumerator UpdateTextChip(double currentChip, double targetChip, Text textChip)
    {
        // Animates the text over 20 frames using a whole-number step. From 1000 to 1990 the step
        // is 990 / 20 = 49.5, truncated to 49, which reaches 1980 after 20 frames; the last line
        // then sets the exact 1990. A lower target gives a negative step.
        int countChange = 20;

        int tmpChip = (int)((targetChip - currentChip) / countChange);
        double tmpCurChip = currentChip;

        while (countChange > 0)
        {
            tmpCurChip += tmpChip;
            textChip.text = TextUtils.FormatChips(tmpCurChip);
            countChange--;
            yield return new WaitForEndOfFrame();
        }

        textChip.text = TextUtils.FormatChips(targetChip);
    }
    #endregion

    #endregion

    #region OnLoadImage

    private void OnLoadAvatar(string url, int avatarType, Image image)
    {
        // Type -1 means a URL avatar: it is downloaded, or sprite 0 is used when the URL is empty.
        // Any other type is an index into avatarsSprite, and out-of-range values fall back to 0;
        // with 5 sprites, type 7 shows sprite 0.
        if (avatarType == -1)
        {
            if (!string.IsNullOrEmpty(url))
            {
                StartCoroutine(DownloadAvatar(url, image));
            }
            else
            {
                image.sprite = avatarsSprite[0];
            }
        }
        else
        {
            int index = avatarType;
            if (index < 0 || index > avatarsSprite.Count - 1)
            {
                index = 0;
            }
            image.sprite = avatarsSprite[index];
        }
    }

    private void OnLoadVipIcon(int vipLevel, Image imageVip)
    {
        // Levels run from 1 up to the number of sprites and map to index level - 1, so level 3
        // shows vipIconSprites[2]. Level 0, negative levels and levels above the count hide the
        // icon.
        if (vipLevel < 1 || vipLevel > vipIconSprites.Count)
        {
            imageVip.gameObject.SetActive(false);
            return;
        }
        textPlayerName.transform.localPosition += new Vector3(20, 0, 0);
        imageVip.gameObject.SetActive(true);
        imageVip.sprite = vipIconSprites[vipLevel - 1];
    }

    private void OnLoadName(string name, Text textView)
    {
        // A null or empty name leaves the current text untouched.
        if (!string.IsNullOrEmpty(name))
        {
            textView.text = name;
        }
    }

    #endregion

    #region Scroll effect

    public void OnPointerDownArrowDown()
    {
        // Only sets the flag; Update then calls ScrollDown every frame until the mouse button is
        // released.
        _isArrowDown = true;
    }

    public void OnPointerDownArrowUp()
    {
        _isArrowUp = true;
    }

    public void OnOnPointerUpArrow()
    {
    }

    public void ScrollUp()
    {
        // GetMouseButtonUp is true only in the frame of release, and that is the only place the
        // flag is cleared. Each other frame moves the list 0.02 of its range, so the scroll speed
        // depends on the frame rate: at 60 fps the full range takes about 50 frames.
        if (Input.GetMouseButtonUp(0))
        {
            _isArrowUp = false;
        }
        else
        {
            scrollViewGameList.GetComponent<ScrollRect>().verticalNormalizedPosition += 0.02f;
        }
    }

    public void ScrollDown()
    {
        // Mirror of ScrollUp: on release the flag is cleared, otherwise the list moves 0.02 toward
        // the bottom each frame.
        if (Input.GetMouseButtonUp(0))
        {
            _isArrowDown = false;
        }
        else
        {
            scrollViewGameList.GetComponent<ScrollRect>().verticalNormalizedPosition -= 0.02f;
        }
    }

    #endregion

    public void ShowChipFall(Vector3 vector)
    {
        // The animation object is destroyed 1.5 seconds of scaled time later by DestroyAnimation.
        GameObject anim = Instantiate(chipFallPrefab);
        anim.transform.position = vector;
        StartCoroutine(DestroyAnimation(anim, 1.5f));
    }

    IEnumerator DestroyAnimation(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(obj);
    }

    public void goToFanpage()
    {
        // The configured fp_url is the default text passed to LanguageHelper, so a localized entry
        // takes precedence when present.
        Application.OpenURL(LanguageHelper.GetText(LanguageHelper.FANPAGE, LobbyManager.Instance.UserConfig.fp_url));
    }

    public void goToGroup()
    {
        // Same lookup as goToFanpage, with gr_url as the default.
        Application.OpenURL(LanguageHelper.GetText(LanguageHelper.GROUP, LobbyManager.Instance.UserConfig.gr_url));
    }

    public void SetBottomBar()
    {
        // Three cases. Users without the flag from GetIsMau, or with country code "VN", get the
        // bar without a shop and hidden group and fanpage buttons. All other users get the full
        // bar and both buttons. The badges are then refreshed after 1 second and every 10 seconds
        // after that.
        if (!ServerConnection.Instance.GetIsMau())
        {
            bottomBarNoShop.SetActive(true);
            bottomBar.SetActive(false);
            btn_Group.SetActive(false);
            btn_Fanpage.SetActive(false);
        }
        else if (ServerConnection.Instance.GetCountryCode().Equals("VN"))
        {
            bottomBarNoShop.SetActive(true);
            bottomBar.SetActive(false);
            btn_Fanpage.SetActive(false);
            btn_Group.SetActive(false);
        }
        else
        {
            bottomBarNoShop.SetActive(false);
            bottomBar.SetActive(true);
            btn_Group.SetActive(true);
            btn_Fanpage.SetActive(true);
        }

        // AutoUpdate Inbox, Chip free
        InvokeRepeating("UpdateInboxNumber", 1.0f, 10.0f);
        InvokeRepeating("UpdateFreeChipNumber", 1.0f, 10.0f);
    }

    #region Request Banner Message

    private void RequestBanner()
    {
        // The placeholders %uid%, %app% and %version% are replaced with the user's id variable,
        // the application identifier and the version. This requires sfs.MySelf to carry the user
        // id variable. A URL that is empty after replacement is skipped.
        string url = LobbyManager.Instance.UserConfig.popUpInGame;
        url = url.Replace("%uid%", sfs.MySelf.GetVariable(UserDef.USER_ID_VARIABLE).GetIntValue().ToString())
            .Replace("%app%", Application.identifier)
            .Replace("%version%", Application.version);
        if (!url.Equals(string.Empty))
        {
            StartCoroutine(StartRequestBanner(url));
        }
    }

    IEnumerator StartRequestBanner(string url)
    {
        UnityWebRequest www = UnityWebRequest.Get(url);
        yield return www.SendWebRequest();
        // On a network or HTTP error nothing is done. The NeedRequestBn preference stays 1, so the
        // next lobby Start requests the banner again.
        if (www.isNetworkError || www.isHttpError)
        {

        }
        else
        {
            string strJson = www.downloadHandler.text;
            JSONObject j = new JSONObject(strJson);

            // The shared banner list is emptied or created, then refilled from the elements of the
            // top-level JSON array, each parsed into a BNEntity with JsonUtility.
            if (LobbyManager.Instance.ListBannerConfig != null)
            {
                LobbyManager.Instance.ListBannerConfig.Clear();
            }
            else
            {
                LobbyManager.Instance.ListBannerConfig = new List<BNEntity>();
            }

            foreach (JSONObject tmp in j.list)
            {
                BNEntity tmpItem = JsonUtility.FromJson<BNEntity>(tmp.ToString());
                LobbyManager.Instance.ListBannerConfig.Add(tmpItem);
            }

            // Only the first banner with isShow == 1 is handled, because of the break below. It is
            // shown from its local file if that exists, and otherwise downloaded first.
            foreach (BNEntity banner in LobbyManager.Instance.ListBannerConfig)
            {
                if (banner.isShow == 1)
                {
                    if (!System.IO.File.Exists(banner.PathLocal()))
                    {
                        StartCoroutine(DownLoadRequestBanner(banner));
                    }
                    else
                    {
                        StartCoroutine(ShowBanner(banner));
                    }
                    break;
                }
            }
        }
    }

    IEnumerator DownLoadRequestBanner(BNEntity banner)
    {
        // An empty imgUrl does nothing. Otherwise the downloaded texture is re-encoded as PNG and
        // saved to PathLocal, so the next run finds it on disk. A failure to write is only logged,
        // and that banner is not shown.
        if (!banner.imgUrl.Equals(string.Empty))
        {
            WWW www = new WWW(banner.imgUrl);
            yield return www;
            try
            {
                Texture2D tex = www.texture;
                byte[] bytes = tex.EncodeToPNG();
                System.IO.File.WriteAllBytes(banner.PathLocal(), bytes);
                StartCoroutine(ShowBanner(banner));
            }
            catch (System.Exception ex)
            {
                Debug.Log("error write file:" + ex.ToString());
            }
        }
    }

    IEnumerator ShowBanner(BNEntity banner)
    {
        // A payment banner is shown only to users with the flag from GetIsMau. For everyone else,
        // NeedRequestBn stays 1. Every other action is always shown.
        string bannerAction = banner.action;

        // payment
        if (bannerAction.Equals("payment"))
        {
            bool isMau = ServerConnection.Instance.GetIsMau();
            if (isMau)
            {
                PlayerPrefs.SetInt("SELRILIA.NeedRequestBn", 0);
                BannerPannelScript.Instance.LoadBanner(banner);
                BannerPannelScript.Instance.ShowBanner();
                // The click handler is attached only when none is attached yet, so at most one is
                // added to the banner panel.
                if (BannerPannelScript.Instance.onClickBannerEvent == null)
                {
                    BannerPannelScript.Instance.onClickBannerEvent += OnClickBannerEventListener;
                }
            }
        }
        else
        {
            PlayerPrefs.SetInt("SELRILIA.NeedRequestBn", 0);
            BannerPannelScript.Instance.LoadBanner(banner);
            BannerPannelScript.Instance.ShowBanner();
            if (BannerPannelScript.Instance.onClickBannerEvent == null)
            {
                BannerPannelScript.Instance.onClickBannerEvent += OnClickBannerEventListener;
            }
        }
        yield return null;
    }

    private void OnClickBannerEventListener(BNEntity bn)
    {
        // payment
        if (bn.action.Equals("payment"))
        {
            BannerPannelScript.Instance.CloseBanner();
            // open bom mau.
            OpenBomMau();
        }
        else if (bn.action.Equals("link"))
        {
            BannerPannelScript.Instance.CloseBanner();
            OpenLink(bn.uLink);
        }
        else
        {
            BannerPannelScript.Instance.CloseBanner();
        }
    }

    private void OpenLink(string url)
    {
        // An empty URL does nothing. Otherwise it uses the same placeholder substitution as
        // RequestBanner, so it also needs sfs.MySelf.
        if (!url.Equals(string.Empty))
        {
            url = url.Replace("%uid%", sfs.MySelf.GetVariable(UserDef.USER_ID_VARIABLE).GetIntValue().ToString())
            .Replace("%app%", Application.identifier)
            .Replace("%version%", Application.version);
            Application.OpenURL(url);
        }
    }
    #endregion

    #region Button Scroll Left Right

    public void OnPointerDownArrowLeft()
    {
        _isArrowLeft = true;
    }
    public void OnPointerDownArrowRight()
    {
        _isArrowRight = true;
    }

    public void OnPointerUpArrow()
    {
        
    }

    public void ScrollLeft()
    {
        // A horizontal position of 0 is the left edge. Like the vertical version, the list moves
        // 0.02 per frame until mouse button 0 is released.
        if (Input.GetMouseButtonUp(0))
        {
            _isArrowLeft = false;
        }
        else
        {
            hScrollViewGameList.GetComponent<ScrollRect>().horizontalNormalizedPosition -= 0.02f;
        }
    }

    public void ScrollRight()
    {
        // Mirror of ScrollLeft, moving toward the right edge at 1.
        if (Input.GetMouseButtonUp(0))
        {
            _isArrowRight = false;
        }
        else
        {
            hScrollViewGameList.GetComponent<ScrollRect>().horizontalNormalizedPosition += 0.02f;
        }
    }

    private bool IsShowLeftRightScrollArrowScrollView()
    {
        return true;
    }

    public void ScrollViewChangeValue()
    {
        // Uses the same more-than-four-items test as the vertical arrows. The right arrow shows
        // below 0.99 and the left arrow above 0.1, so at 0.05 only the right arrow shows. With
        // four or fewer items both arrows keep their current state.
        if (IsShowButtonArrow())
        {
            // check max scroll right listgame
            if (hScrollViewGameList.GetComponent<ScrollRect>().horizontalNormalizedPosition < 0.99)
            {
                btnScrollRight.gameObject.SetActive(true);
            }
            else
            {
                btnScrollRight.gameObject.SetActive(false);
            }
            // check max scroll left listgame
            if (hScrollViewGameList.GetComponent<ScrollRect>().horizontalNormalizedPosition > 0.1)
            {
                btnScrollLeft.gameObject.SetActive(true);
            }
            else
            {
                btnScrollLeft.gameObject.SetActive(false);
            }
        }
    }

    #endregion
}
