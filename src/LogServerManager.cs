/*
 * Talks to the log host: getUserIP asks it for the player's public IP and saves it under
 * ConstantData.PREF_USERS_IP (the profile requests send it as ClientIP), and onSendLogLogin
 * reports a login with the user id, IP and app version.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class LogServerManager : MonoBehaviour
{
    public static LogServerManager Instance;

    // Answers the caller's IP as plain text.
    public const string URL_GET_IP = "https://api.contoso.example/ip";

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

    public void getUserIP()
    {
        StartCoroutine(RequestUserIP());
    }

    IEnumerator RequestUserIP()
    {
        UnityWebRequest www = UnityWebRequest.Get(URL_GET_IP);
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log("Get IP error: " + www.error);
        }
        else
        {
            PlayerPrefs.SetString(ConstantData.PREF_USERS_IP, www.downloadHandler.text.Trim());
        }
    }

    public void onSendLogLogin(string userId)
    {
        string url = LoginConfig.URL_Log_Login + "?uid=" + UnityWebRequest.EscapeURL(userId)
            + "&ip=" + UnityWebRequest.EscapeURL(PlayerPrefs.GetString(ConstantData.PREF_USERS_IP))
            + "&v=" + UnityWebRequest.EscapeURL(Application.version);
        StartCoroutine(SendLog(url));
    }

    IEnumerator SendLog(string url)
    {
        UnityWebRequest www = UnityWebRequest.Get(url);
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log("Send log error: " + www.error);
        }
    }
}
