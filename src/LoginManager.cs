/*
 * Drives the login scene. On start it initialises the Facebook SDK, checks connectivity with a web
 * request and, if that succeeds, opens a SmartFox connection to the configured host and zone.
 * Play-now, email and Facebook logins first call an HTTP endpoint with an MD5-signed query string.
 * A zero errorCode stores the returned session, name and ids in PlayerPrefs and forwards them to
 * SmartFox as a LoginRequest. Once the socket connects it is published through SmartFoxConnection
 * and ServerConnection, and a stored session and name trigger the same login automatically. A
 * successful SmartFox login loads the preload scene, while a rejected one clears the stored
 * session and shows the base form.
 */
using Firebase.InstanceId;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using System;
using static LogConstants;

/// <summary>
/// Depends on a LoginController on the same GameObject for every popup, loading indicator and form
/// field it touches.
/// </summary>
[RequireComponent(typeof(LoginController))]
public class LoginManager : MonoBehaviour
{
    /// <summary>
    /// Current SmartFox client. CreateConnect replaces it on each call and Update polls it, so it
    /// stays null until the first connectivity check succeeds.
    /// </summary>
    private SmartFox sfs;
    private LoginController mLoginControler;
    /// <summary>
    /// Lag-monitor interval passed to EnableLagMonitor once a connection succeeds.
    /// </summary>
    private readonly int _timeInterval = 20;
    private void Awake()
    {
    }
    void Start()
    {
        InitFB();
        mLoginControler = GetComponent<LoginController>();
        // The Facebook button text reflects whether a Facebook session is active when the scene
        // starts.
        GetComponent<LoginController>().SetTextFBButton(FB.IsLoggedIn);
        LobbyManager.Instance.ResetLocalData();
        // The SmartFox connection is created only after this connectivity check succeeds.
        StartCoroutine(CheckInternetConnection());
        LogServerManager.Instance.getUserIP();
    }

    /// <summary>
    /// Sends a GET to a fixed public site. A network or HTTP error shows the no-internet popup;
    /// otherwise a fresh SmartFox connection is built. Every transport failure below restarts this
    /// coroutine, so it serves as the retry entry point.
    /// </summary>
    private IEnumerator CheckInternetConnection()
    {
        UnityWebRequest www = UnityWebRequest.Get("http://www.google.com");
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            mLoginControler.ShowNoInternetPopup();
        }
        else
        {
            CreateConnect();
        }
    }

    void Update()
    {
        // With ThreadSafeMode on, SmartFox queues its events and dispatches them only here, so
        // every listener runs on the main thread, once per frame.
        if (sfs != null)
            sfs.ProcessEvents();
    }

    #region Connect Server
    /// <summary>
    /// Removes the old client's listeners before disconnecting it, so its CONNECTION_LOST handler
    /// cannot fire for the discarded socket. It then connects a new client, and the result arrives
    /// later in OnConnection.
    /// </summary>
    private void CreateConnect()
    {
        mLoginControler.ShowLoading(true);
        if (sfs != null)
        {
            sfs.RemoveAllEventListeners();
            sfs.Disconnect();
        }
        sfs = new SmartFox();

        // Update events manually
        sfs.ThreadSafeMode = true;

        ConfigData cfg = new ConfigData();
        // The host value comes from LoginConfig.getKeyHash, with port and zone set alongside it.
        cfg.Host = LoginConfig.getKeyHash();

        cfg.Port = LoginConfig.PORT;
        cfg.Zone = "ProjectG";

        sfs.AddEventListener(SFSEvent.CONNECTION, OnConnection);
        sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
        // LOGIN and LOGIN_ERROR share one handler that dispatches on the event type.
        sfs.AddEventListener(SFSEvent.LOGIN, HandleResponseEvent);
        sfs.AddEventListener(SFSEvent.LOGIN_ERROR, HandleResponseEvent);
        sfs.Connect(cfg);
    }

    /// <summary>
    /// Shared by play-now and email login. A transport error restarts the connectivity check, which
    /// rebuilds the SmartFox connection. A response with errorCode 0 has its data stored and sent
    /// on, and any other code shows a failure popup.
    /// </summary>
    public IEnumerator GetLogin(string url)
    {
        mLoginControler.ShowLoading(true);
        UnityWebRequest www = UnityWebRequest.Get(url);
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            StartCoroutine(CheckInternetConnection());
        }
        else
        {
            string response = www.downloadHandler.text;

            LoginResponseEntity loginResponse = JsonUtility.FromJson<LoginResponseEntity>(response);
            if (loginResponse.errorCode == 0)
            {
                // The data field is itself a JSON string, so it is deserialised in a second pass.
                LoginProfileEntity loginProfile = JsonUtility.FromJson<LoginProfileEntity>(loginResponse.data);

                // OnConnection reads the stored session and name for auto-login, and play-now and
                // registration reuse the stored device id.
                PlayerPrefs.SetString(ConstantData.PREF_ACCESS_TOKEN, loginProfile.session);
                PlayerPrefs.SetString(ConstantData.PREF_USER_NAMAE, loginProfile.name);

                PlayerPrefs.SetString(ConstantData.PREF_DEVICE_ID, loginProfile.device_id);
                PlayerPrefs.SetString(ConstantData.PREF_USER_ID, loginProfile.userId);

                // If the socket is not connected at this moment, this call sends nothing.
                CallLoginServer(loginProfile);
            }
            else
            {
                mLoginControler.ShowNoticePopup("Login Failure");
            }
        }
    }

    /// <summary>
    /// Same flow as GetLogin, but for the Facebook endpoint, and it leaves the stored device id
    /// untouched.
    /// </summary>
    public IEnumerator GetLoginFB(string url)
    {
        mLoginControler.ShowLoading(true);
        UnityWebRequest www = UnityWebRequest.Get(url);
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            StartCoroutine(CheckInternetConnection());
        }
        else
        {
            string response = www.downloadHandler.text;

            LoginResponseEntity loginResponse = JsonUtility.FromJson<LoginResponseEntity>(response);
            if (loginResponse.errorCode == 0)
            {
                LoginProfileEntity loginProfile = JsonUtility.FromJson<LoginProfileEntity>(loginResponse.data);

                PlayerPrefs.SetString(ConstantData.PREF_ACCESS_TOKEN, loginProfile.session);
                PlayerPrefs.SetString(ConstantData.PREF_USER_NAMAE, loginProfile.name);

                PlayerPrefs.SetString(ConstantData.PREF_USER_ID, loginProfile.userId);

                CallLoginServer(loginProfile);
            }
            else
            {
                mLoginControler.ShowNoticePopup("Login Failure");
            }
        }
    }

    /// <summary>
    /// POSTs the form that carries the password. Success only shows a popup; it does not start a
    /// login.
    /// </summary>
    public IEnumerator GetRegister(string url, WWWForm form)
    {
        mLoginControler.ShowLoading(true);
        UnityWebRequest www = UnityWebRequest.Post(url, form);
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log("error:" + www.error);
            StartCoroutine(CheckInternetConnection());
        }
        else
        {
            string response = www.downloadHandler.text;

            LoginResponseEntity loginResponse = JsonUtility.FromJson<LoginResponseEntity>(response);
            if (loginResponse.errorCode == 0)
            {

                mLoginControler.ShowNoticePopup("Your account have been successfully registered!");
            }
            else
            {
                mLoginControler.ShowNoticePopup("Failure to register");
            }
        }
    }

    /// <summary>
    /// Routes both SmartFox login outcomes registered in CreateConnect.
    /// </summary>
    public void HandleResponseEvent(BaseEvent evt)
    {
        string cmd = evt.Type;
        if (cmd.Equals(SFSEvent.LOGIN))
        {
            OnLogin(evt);
        }
        else if (cmd.Equals(SFSEvent.LOGIN_ERROR))
        {
            OnLoginError(evt);
        }

    }

    private void OnConnection(BaseEvent e)
    {
        // On success the client goes to the shared SmartFoxConnection and ServerConnection holders
        // that later scenes read, such as PingKeepConnect. Auto-login is then tried when both a
        // session token and a user name are stored; if either is empty, the manual login form is
        // shown.
        if ((bool)e.Params["success"])
        {
            sfs.EnableLagMonitor(true, _timeInterval);
            SmartFoxConnection.Connection = sfs;
            ServerConnection.Instance.sfs = sfs;
            GetComponent<LoginController>().errorText.text = string.Empty;
            if (!string.IsNullOrEmpty(PlayerPrefs.GetString(ConstantData.PREF_ACCESS_TOKEN, string.Empty))
                && !string.IsNullOrEmpty(PlayerPrefs.GetString(ConstantData.PREF_USER_NAMAE, string.Empty)))
            {
                CallAutoLogin(PlayerPrefs.GetString(ConstantData.PREF_USER_NAMAE), PlayerPrefs.GetString(ConstantData.PREF_ACCESS_TOKEN));
            }
            else
            {
                GetComponent<LoginController>().ChangeToBaseForm();
                mLoginControler.ShowLoading(false);
            }
        }
        else
        {
            // A failed connect goes back through the connectivity check, which either shows the
            // no-internet popup or calls CreateConnect again.
            StartCoroutine(CheckInternetConnection());
        }
    }

    private void OnConnectionLost(BaseEvent e)
    {
        string reason = (string)e.Params["reason"];
        // Manual disconnects are ignored; any other reason triggers the connectivity check and a
        // reconnect.
        if (reason != ClientDisconnectionReason.MANUAL)
        {
            StartCoroutine(CheckInternetConnection());
        }
    }

    private void OnLogin(BaseEvent e)
    {
        SFSObject data = (SFSObject)e.Params["data"];
        // The server reports the outcome as an error code inside the login payload, so a LOGIN
        // event alone does not mean success.
        int errorCode = data.GetInt(ConstantData.EXT_ERROR_CODE);
        if (errorCode == GeneralErrorConstant.LOGIN_SUCCESS)
        {
            ServerConnection.Instance.IsLastJoinedRoom = data.GetBool(SpecialConstantData.IS_LAST_JOINED_ROOM);
            int roleID = data.GetInt(ConstantData.ROLE_USER_ID);
            SmartFoxConnection.RoleId = roleID;
            // Listeners are removed before leaving the scene, so this component's handlers stop
            // receiving events from the now-shared client.
            sfs.RemoveAllEventListeners();

            StartCoroutine(LoadLobbyScene());
        }
        else
        {
            string msgError = data.GetUtfString(ConstantData.ERROR_MESSAGE);
            GetComponent<LoginController>().ChangeToBaseForm();
            // Clearing the stored session and name stops the next connection from auto-logging in
            // with credentials the server rejected.
            PlayerPrefs.SetString(ConstantData.PREF_ACCESS_TOKEN, string.Empty);
            PlayerPrefs.SetString(ConstantData.PREF_USER_NAMAE, string.Empty);
            mLoginControler.ShowLoading(false);
        }
    }

    IEnumerator LoadLobbyScene()
    {
        yield return new WaitForFixedUpdate();
        SceneManager.LoadScene("PreloadScene");
    }

    private void OnLoginError(BaseEvent e)
    {
        GetComponent<LoginController>().ChangeToBaseForm();
        PlayerPrefs.SetString(ConstantData.PREF_ACCESS_TOKEN, string.Empty);
        PlayerPrefs.SetString(ConstantData.PREF_USER_NAMAE, string.Empty);
        mLoginControler.ShowLoading(false);
    }

    /// <summary>
    /// Sends a SmartFox LoginRequest with the profile name, an empty password, and the session plus
    /// stored client IP as extra parameters. Nothing is sent when the socket is not connected.
    /// </summary>
    public void CallLoginServer(LoginProfileEntity userProfile)
    {
        GetComponent<LoginController>().errorText.text = string.Empty;
        if (sfs.IsConnected)
        {
            ISFSObject dataParams = CommonUtils.SFSDataParam();
            dataParams.PutUtfString(ConstantData.LOGIN_SESSION, userProfile.session);
            dataParams.PutUtfString(ConstantData.PARAM_CLIENT_IP, PlayerPrefs.GetString(ConstantData.PREF_USERS_IP));
            sfs.Send(new LoginRequest(userProfile.name, string.Empty, ConstantData.ZONE_ID, dataParams));
        }
    }

    /// <summary>
    /// Builds the same request as CallLoginServer from the stored name and session, and shows the
    /// loading indicator first.
    /// </summary>
    public void CallAutoLogin(string name, string session)
    {
        mLoginControler.ShowLoading(true);
        GetComponent<LoginController>().errorText.text = string.Empty;
        if (sfs.IsConnected)
        {
            ISFSObject dataParams = CommonUtils.SFSDataParam();
            dataParams.PutUtfString(ConstantData.LOGIN_SESSION, session);
            dataParams.PutUtfString(ConstantData.PARAM_CLIENT_IP, PlayerPrefs.GetString(ConstantData.PREF_USERS_IP));
            sfs.Send(new LoginRequest(name, string.Empty, ConstantData.ZONE_ID, dataParams));
        }
    }
    #endregion

    #region Event Button
    public void OnPlayNowBtnClicked()
    {
        // The signature is the MD5 of device id, first-login timestamp and KEY_ENCODE, the same
        // sig that OnRegisterClicked computes.
        string _deviceId = PlayerPrefs.GetString(ConstantData.PREF_DEVICE_ID, string.Empty);
        string _timeFirstLogin = CommonUtils.GetFirstTimeStamp();
        string _sig = EncodeUtils.MD5Hash(_deviceId + _timeFirstLogin + ConstantData.KEY_ENCODE);
        string url = LoginConfig.GetPlayNowUrl() + "?device_id=" + _deviceId + "&timecurrent=" + _timeFirstLogin + "&appid=" + LoginConfig.PROJECT_ID + "&sig=" + _sig;
        // A previously generated play-now id is appended only when one is stored.
        string _playNowId = PlayerPrefs.GetString(ConstantData.PREF_GENERATED_ID, string.Empty);
        if (!string.IsNullOrEmpty(_playNowId))
            url = url + "&playnow_id=" + _playNowId;
        StartCoroutine(GetLogin(url));
    }

    public void OnFacebookBtnClicked()
    {
        // Only the public_profile read permission is requested, and AuthCallback continues only if
        // the SDK then reports a logged-in user.
        List<string> permissions = new List<string> { "public_profile" };
        LogInWithReadPermissions(permissions, AuthCallback);
    }

    private void AuthCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            AccessToken aToken = AccessToken.CurrentAccessToken;
            OnLoginFacebook(aToken.TokenString);
        }
    }

    private void OnLoginFacebook(string accessToken)
    {
        var parameters = new Dictionary<string, string>();
        parameters.Add("token", accessToken);
        parameters.Add("appid", LoginConfig.PROJECT_ID);
        // Values are appended to KEY_ENCODE_LOGIN in sorted-key order. "appid" sorts before
        // "token", so the hashed string is KEY_ENCODE_LOGIN + project id + token.
        var keys = new List<string>(parameters.Keys);
        keys.Sort();

        var total_sig = ConstantData.KEY_ENCODE_LOGIN;
        foreach (var k in keys)
        {
            total_sig = total_sig + parameters[k];
        }
        string md5_sig = EncodeUtils.MD5Hash(total_sig);
        string LinkApp = LoginConfig.GetLoginFacebookUrl() + "?token=" + accessToken + "&appid=" + LoginConfig.PROJECT_ID + "&sig=" + md5_sig;
        StartCoroutine(GetLoginFB(LinkApp));
    }

    public void OnLoginEmailClicked()
    {
        string email = GetComponent<LoginController>().inputEmailLoginForm.text;
        string password = GetComponent<LoginController>().inputPasswordLoginForm.text;
        // Nothing happens if either field is empty.
        if (!string.IsNullOrEmpty(email)
            && !string.IsNullOrEmpty(password))
        {
            long timeCurrent = CommonUtils.getCurrentTimestamp();
            // The password enters the URL only as an MD5 with the current timestamp. total_sig
            // hashes project id, email, that hash, the timestamp and KEY_ENCODE_LOGIN, in that
            // order.
            string pass_md5 = EncodeUtils.MD5Hash(password + timeCurrent);
            string total_sig_md5 = EncodeUtils.MD5Hash(LoginConfig.PROJECT_ID + email + pass_md5 + timeCurrent + ConstantData.KEY_ENCODE_LOGIN);
            string url_login = LoginConfig.GetLoginSDKUrl() + "?appid=" + LoginConfig.PROJECT_ID + "&email=" + UnityWebRequest.EscapeURL(email) + "&pass=" + pass_md5
                            + "&total_sig=" + total_sig_md5 + "&timecurrent=" + timeCurrent;

            StartCoroutine(GetLogin(url_login));
        }
    }

    public void OnRegisterClicked()
    {
        string email = GetComponent<LoginController>().inputEmailRegisterForm.text;
        string password = GetComponent<LoginController>().inputPasswordRegisterForm.text;
        if (!string.IsNullOrEmpty(email) && !string.IsNullOrEmpty(password))
        {
            string device_id = PlayerPrefs.GetString(ConstantData.PREF_DEVICE_ID, string.Empty);
            string time_first_login = CommonUtils.GetFirstTimeStamp();
            string sig = EncodeUtils.MD5Hash(device_id + time_first_login + ConstantData.KEY_ENCODE);
            // total_sig chains the device sig into a second hash together with the email and
            // password. The password itself travels in the POST body, not the query string.
            string total_sig = EncodeUtils.MD5Hash(device_id + email + password + time_first_login + sig + ConstantData.KEY_ENCODE_LOGIN);
            string url = LoginConfig.GetRegisterUrl() + "?email=" + UnityWebRequest.EscapeURL(email)
                        + "&device_id=" + device_id + "&sig=" + sig + "&time_first_login=" + time_first_login + "&total_sig=" + total_sig;
            WWWForm form = new WWWForm();
            form.AddField("password", password);
            StartCoroutine(GetRegister(url, form));
        }
    }

    /// <summary>
    /// Init is skipped when the SDK is already initialised, for example when the login scene loads
    /// again.
    /// </summary>
    public void InitFB()
    {
        if (!FB.IsInitialized)
        {
            FB.Init(InitCallback, OnHideUnity);
        }
    }

    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // ActivateApp runs only after a successful init.
            FB.ActivateApp();
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {

        }
    }

    public void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
    {
        FB.LogInWithReadPermissions(permissions, callback);
    }
    #endregion

    /// <summary>
    /// Wipes every PlayerPrefs key, including the stored session, so the next connection shows the
    /// login form instead of auto-logging in.
    /// </summary>
    public void OnDeletePlayerRefs()
    {
        PlayerPrefs.DeleteAll();
    }
}
