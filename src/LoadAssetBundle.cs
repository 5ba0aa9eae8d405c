/*
 * Downloads the language asset bundle for the chosen language from the asset bundle host and keeps
 * it for the sprite lookups (CommonData, HiloLanguageSprite). IsDownloadAssetBundleLang turns true
 * when the download ends, also on a failure, so the boot step never waits forever.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class LoadAssetBundle : MonoBehaviour
{
    public static LoadAssetBundle Instance;

    public AssetBundle AssetBundleLang { get; private set; }
    public bool IsDownloadAssetBundleLang { get; private set; }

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

    public void onDownLoadAssetLang(string language)
    {
        IsDownloadAssetBundleLang = false;
        StartCoroutine(DownloadAssetLang(language));
    }

    // The bundle file is named after the language code, e.g. "lang_my" for Myanmar.
    IEnumerator DownloadAssetLang(string language)
    {
        UnityWebRequest www = UnityWebRequest.Get(LoginConfig.getURLAssetBundleLanguage("lang_" + language));
        yield return www.SendWebRequest();
        if (!www.isNetworkError && !www.isHttpError)
        {
            AssetBundleLang = AssetBundle.LoadFromMemory(www.downloadHandler.data);
        }
        else
        {
            Debug.Log("Load asset bundle error: " + www.error);
        }
        IsDownloadAssetBundleLang = true;
    }
}
