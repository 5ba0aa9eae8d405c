/*
 * Drives the loading scene: onLoadSprite, started from Start, runs a fixed sequence of coroutines
 * that fetch translation texts, sprite packs, the client config, a device id and server status,
 * publishing results into static holders such as TextLanguageManager, TextureManager,
 * ConfigClientManager and MaintenanceConstant. Helper coroutines signal completion through bool
 * flags or by filling the language dictionaries, and onLoadSprite waits on those with WaitUntil
 * before moving on. percentLoad tracks progress and Update copies it to the slider. Network
 * failures open an error popup, and a forced-update mismatch opens an update popup instead of
 * going to login.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ResourceManager : MonoBehaviour
{
    /// <summary>
    /// Sprite packs keyed by language code, filled by readConfigListSprite; onLoadSprite waits
    /// until it holds at least one entry.
    /// </summary>
    private Dictionary<string, LanguageSprite> listLangure;
    /// <summary>
    /// Text packs keyed by language code, filled by readTextTranslate and also used to list every
    /// language offered in game.
    /// </summary>
    private Dictionary<string, LanguageText> listLangureText;
    /// <summary>
    /// When set, the language is forced to my after the normal choice and before the text-pack
    /// fallback.
    /// </summary>
    public bool isDebug;
    public Slider sliderLoading;
    public GameObject popupInfoPrefab;
    public RectTransform canvas_popup;
    /// <summary>
    /// Loading progress on a 0 to 100 scale, copied to the slider each frame by Update.
    /// </summary>
    private float percentLoad;
    /// <summary>
    /// Completion flags, each reset to false when its coroutine starts and set true at its end;
    /// onLoadSprite polls them with WaitUntil.
    /// </summary>
    private bool isGetDoneLanguage;
    private bool isGetConfigClientDone;
    private bool isDownAssetBundleLang;
    private bool isGenKeyDevice;
    private bool isGetStatusServerDone;
    private string URL_RATE_IOS = string.Empty;
    /// <summary>
    /// The app identifier is appended to this prefix when the client config gives no store link.
    /// </summary>
    private string URL_RATE_Android = "market://details?id=";
    /// <summary>
    /// Language finally used for texts, sprites, config and asset bundles; en is the fallback
    /// throughout.
    /// </summary>
    private string languageSystem = "en";
    /// <summary>
    /// Result of the IP lookup; stays en unless the returned country code maps to another language.
    /// </summary>
    private string languageGetFromIp = "en";

    void Awake()
    {
        // Keeps the screen from dimming during the download.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Created in Awake so the WaitUntil checks on Count in onLoadSprite never see null.
        listLangure = new Dictionary<string, LanguageSprite>();
        listLangureText = new Dictionary<string, LanguageText>();
    }

    // Use this for initialization
    void Start()
    {
        this.percentLoad = 0f;
        StartCoroutine(onLoadSprite());
    }

    // Update is called once per frame
    void Update()
    {
        // At zero the slider is left untouched, so it only moves once the first stage reports.
        if (this.percentLoad > 0)
        {
            this.sliderLoading.value = this.percentLoad;
        }
    }

    /// <summary>
    /// Finds the device's external IP, asks a lookup service for its country code and maps MM, TH
    /// and ID to my, th and id; other codes keep en. isGetDoneLanguage is set true on every path,
    /// so the caller's wait always ends.
    /// </summary>
    IEnumerator getLanguageByIp()
    {
        this.isGetDoneLanguage = false;
        string keyHash = LoginConfig.getKeyHash();
        Network.Connect(keyHash);
        float time = 0f;
        // Polls each frame while the IP still reads as the unassigned marker. time grows by frame
        // time plus 0.01, so the limit of 10 is reached in under ten real seconds; after that an
        // error popup opens and the loop ends.
        while (Network.player.externalIP == "UNASSIGNED_SYSTEM_ADDRESS")
        {
            time += Time.deltaTime + 0.01f;
            if (time > 10)
            {
                showPopupInternetError();
                break;
            }
            yield return null;
        }
        var ip = Network.player.externalIP;
        Network.Disconnect();

        string urlGetLangure = "http://loc.sdk.playhub.example/getloc?ip=" + ip;
        UnityWebRequest www = UnityWebRequest.Get(urlGetLangure);
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            showPopupInternetError();
        }
        else
        {
            String countryCode = www.downloadHandler.text;
            if (countryCode == "MM")
            {
                this.languageGetFromIp = "my";
            }
            else if (countryCode == "TH")
            {
                this.languageGetFromIp = "th";
            }
            else if (countryCode == "ID")
            {
                this.languageGetFromIp = "id";
            }
        }
        www.Dispose();
        this.isGetDoneLanguage = true;
    }

    /// <summary>
    /// Runs the whole start-up sequence. Default config, user IP and purchasing setup start without
    /// being awaited, while every later step waits for the one before. The order matters: the
    /// language can only be chosen once text and sprite packs are loaded, and the sprites, client
    /// config and asset bundles are then fetched for that language.
    /// </summary>
    IEnumerator onLoadSprite()
    {
        StartCoroutine(OnLoadDefaultConfig());

        // Get user IP
        LogServerManager.Instance.getUserIP();

        // In app purchase
        StartCoroutine(LoadIAP());

        StartCoroutine(readTextTranslate());
        // Waits for at least one valid text pack; progress then becomes 5 of 110 parts, about 4.5.
        yield return new WaitUntil(() => listLangureText.Count > 0);
        float percentLocal = 5f;
        this.percentLoad = (percentLocal * 100f) / 110f;
        yield return new WaitForFixedUpdate();

        StartCoroutine(readConfigListSprite());
        // The sprite stage reserves 10 of 110 parts before the per-sprite share is added.
        yield return new WaitUntil(() => this.listLangure.Count > 0);
        percentLocal = 10f;
        this.percentLoad = (percentLocal * 100f) / 110f;
        yield return new WaitForFixedUpdate();

        // get language
        if (PlayerPrefs.GetString("SELRILIA.systemLanguage") == string.Empty)
        {
            // Only reached when no language is stored yet: the IP lookup decides, falling back to
            // en when no sprite pack exists for the result, and the choice is saved so later
            // launches skip the lookup.
            StartCoroutine(getLanguageByIp());
            yield return new WaitUntil(() => isGetDoneLanguage == true);
            string language = languageGetFromIp;
            if (!this.listLangure.ContainsKey(language))
            {
                language = "en";
            }
            PlayerPrefs.SetString("SELRILIA.systemLanguage", language);
            this.languageSystem = language;
        }
        else
        {
            this.languageSystem = PlayerPrefs.GetString("SELRILIA.systemLanguage");
        }

        if (this.isDebug)
        {
            this.languageSystem = "my";
        }

        // A language without a text pack is replaced by en and saved; if en has no text pack
        // either, the text maps stay unset.
        if (!this.listLangureText.ContainsKey(this.languageSystem))
        {
            this.languageSystem = "en";
            PlayerPrefs.SetString("SELRILIA.systemLanguage", this.languageSystem);
        }

        if (this.listLangureText.ContainsKey(this.languageSystem))
        {
            LanguageText languageText = this.listLangureText[this.languageSystem];
            TextLanguageManager.MapText = languageText.mapDesWithText;
            Dictionary<string, string> mapLanguageGame = new Dictionary<string, string>();
            // Builds code-to-display-name pairs for every loaded text pack, not just the chosen
            // one.
            foreach (string lang in this.listLangureText.Keys)
            {
                string alias = this.listLangureText[lang].name;
                mapLanguageGame.Add(lang, alias);
            }
            TextLanguageManager.MapLanguageGame = mapLanguageGame;
        }

        // read language
        if (this.listLangure.ContainsKey(this.languageSystem))
        {
            LanguageSprite languagePacket = this.listLangure[this.languageSystem];
            Dictionary<string, Texture2D> mapTexture = new Dictionary<string, Texture2D>();
            string folderLang = Application.persistentDataPath + "/" + languagePacket.lang;
            // Sprites are cached under persistentDataPath/<lang>; IsPathInFolder checks that the
            // language code and each sprite name keep the path inside that folder, and paths
            // outside it are neither downloaded nor read.
            bool isFolderLangInData = IsPathInFolder(Application.persistentDataPath, folderLang);
            if (isFolderLangInData && !Directory.Exists(folderLang))
            {
                Directory.CreateDirectory(folderLang);
            }
            int countDown = 0;
            foreach (SpriteEntity spriteInfo in languagePacket.data)
            {
                string pathSprite = folderLang + "/" + spriteInfo.name;
                bool isPathInFolder = isFolderLangInData && IsPathInFolder(folderLang, pathSprite);
                // Missing files are downloaded, re-encoded as PNG and written, so later launches
                // read from disk; a failed download leaves no file and that sprite is skipped.
                if (isPathInFolder && !File.Exists(pathSprite))
                {
                    WWW www = new WWW(spriteInfo.url);
                    yield return www;
                    if (string.IsNullOrEmpty(www.error))
                    {
                        Texture2D texture = www.texture;
                        var bytes = texture.EncodeToPNG();
                        File.WriteAllBytes(pathSprite, bytes);
                    }
                    www.Dispose();
                }
                if (isPathInFolder && File.Exists(pathSprite))
                {
                    var fileData = File.ReadAllBytes(pathSprite);
                    // The texture starts at the size given in the pack, and LoadImage then resizes
                    // it to the image's own size.
                    Texture2D texture = new Texture2D(spriteInfo.width, spriteInfo.height);
                    texture.LoadImage(fileData);
                    // When two sprites share a key, the first one loaded is kept.
                    if (!mapTexture.ContainsKey(spriteInfo.des))
                    {
                        mapTexture.Add(spriteInfo.des, texture);
                    }
                }
                countDown++;
                // The sprite share runs 0 to 100 and is added to the 10 reserved parts: after 2 of
                // 4 sprites, (10 + 50) * 100 / 110 ≈ 54.5, and the last sprite gives exactly 100.
                float percentSprite = (countDown * 100f) / languagePacket.data.Count;
                this.percentLoad = ((percentLocal + percentSprite) * 100) / 110;
                yield return new WaitForFixedUpdate();
            }
            TextureManager.MapTexture = mapTexture;
        }

        this.percentLoad = 100;
        yield return new WaitForFixedUpdate();

        StartCoroutine(readConfigClient(this.languageSystem));
        yield return new WaitUntil(() => this.isGetConfigClientDone == true);
        bool isLoadLogin = true;
        // With forced update on, any difference between the running version and the config's
        // version string, not only an older one, blocks the login scene and shows the update
        // popup; the remaining steps still run.
        if (ConfigClientManager.ClientConfig.isForceUpdate)
        {
            string versionStore = Application.version;
            if (versionStore != ConfigClientManager.ClientConfig.versionClientNew)
            {
                isLoadLogin = false;
                this.showPopupUpdateClient();
            }
        }

        // Asset bundles for the chosen language must finish downloading before the device key and
        // server status are fetched.
        LoadAssetBundle.Instance.onDownLoadAssetLang(this.languageSystem);
        yield return new WaitUntil(() => LoadAssetBundle.Instance.IsDownloadAssetBundleLang == true);

        // gen key device
        StartCoroutine(genKeyDevice());
        yield return new WaitUntil(() => this.isGenKeyDevice == true);

        // Get status server
        StartCoroutine(getStatusServer());
        yield return new WaitUntil(() => this.isGetStatusServerDone == true);

        // Login is skipped when an update is required, leaving the update popup on screen;
        // otherwise the maintenance state from getStatusServer picks the scene.
        if (isLoadLogin)
        {
            if (MaintenanceConstant.IsMaintenance)
            {
                SceneManager.LoadScene("maintenance");
            }
            else
            {
                SceneManager.LoadScene("LoginScene");
            }
        }

        Debug.Log("package:" + Application.identifier);
    }

    /// <summary>
    /// Reads the server-info JSON and copies the active flag and countdown under maintance into
    /// MaintenanceConstant, ignoring other keys; the done flag is set even when the request fails.
    /// </summary>
    IEnumerator getStatusServer()
    {
        this.isGetStatusServerDone = false;
        string urlGetStatus = "http://api.playhub.example/server-info";
        UnityWebRequest www = UnityWebRequest.Get(urlGetStatus);
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            showPopupInternetError();
        }
        else
        {
            string data = www.downloadHandler.text;
            JSONObject objectJson = new JSONObject(data);
            for (int i = 0; i < objectJson.list.Count; i++)
            {
                string k = objectJson.keys[i];
                JSONObject j = objectJson.list[i];

                if (k == "maintance")
                {
                    for (int ii = 0; ii < j.list.Count; ii++)
                    {
                        string kk = j.keys[ii];
                        JSONObject jj = j.list[ii];
                        if (kk == "active")
                        {
                            MaintenanceConstant.IsMaintenance = jj.b;
                        }
                        else if (kk == "countdown")
                        {
                            MaintenanceConstant.TimeCountDown = (long)jj.n;
                        }
                    }
                }
            }
        }
        www.Dispose();
        this.isGetStatusServerDone = true;
    }

    /// <summary>
    /// Obtains a per-device id and stores it in PlayerPrefs. It only runs when an internal files
    /// directory is reported, and the id is kept in a file there, so an existing file is read
    /// instead of asking the server again.
    /// </summary>
    IEnumerator genKeyDevice()
    {
        this.isGenKeyDevice = false;
        string pathPers = CommonUtils.getAndroidInternalFilesDir();
        if (pathPers != string.Empty)
        {
            string pathFileKey = pathPers + "/shanclassical_storage";
            if (!File.Exists(pathFileKey))
            {
                string urlGenKey = "http://api.generator.playhub.example/generate_id.php";
                long timeStamp = CommonUtils.getCurrentTimestamp();
                // The request is signed with an MD5 of the timestamp followed by a fixed suffix,
                // and the timestamp is sent alongside the signature.
                string sigEncode = timeStamp + "SIGNATURE_SALT_PLACEHOLDER";
                string sig = EncodeUtils.MD5Hash(sigEncode);
                urlGenKey += "?sig=" + sig + "&timestamp=" + timeStamp;
                UnityWebRequest www = UnityWebRequest.Get(urlGenKey);
                yield return www.SendWebRequest();
                if (www.isNetworkError || www.isHttpError)
                {
                }
                else
                {
                    string response = www.downloadHandler.text;
                    JSONObject jonsObj = new JSONObject(response);
                    int errCode = -1;
                    string generatorId = string.Empty;
                    for (int i = 0; i < jonsObj.list.Count; i++)
                    {
                        string k = jonsObj.keys[i];
                        JSONObject j = jonsObj.list[i];

                        if (k == "errCode")
                        {
                            errCode = (int)j.n;
                        }
                        else if (k == "generatedId")
                        {
                            generatorId = j.str;
                        }
                    }
                    // The id is saved only when errCode is 0 and an id came back; a failed request
                    // leaves both file and preference untouched, so the next launch asks again.
                    if (errCode == 0 && !string.IsNullOrEmpty(generatorId))
                    {
                        try
                        {
                            File.WriteAllText(pathFileKey, generatorId);
                        }
                        catch (Exception)
                        {
                            Debug.Log("error read file");
                        }
                        // The preference is set even if writing the file failed.
                        PlayerPrefs.SetString("SELRILIA.GENERATEDID", generatorId);
                    }
                }
                www.Dispose();
            }
            else
            {
                string key = string.Empty;
                try
                {
                    key = File.ReadAllText(pathFileKey);
                }
                catch (Exception)
                {
                    Debug.Log("error read file");
                }
                // If reading fails, the preference is set to an empty string.
                PlayerPrefs.SetString("SELRILIA.GENERATEDID", key);
            }
        }
        this.isGenKeyDevice = true;
    }

    /// <summary>
    /// Downloads all text packs and adds each packet that parses without error under its language
    /// code.
    /// </summary>
    IEnumerator readTextTranslate()
    {
        string urlTextTranslate = "http://cdn.playhub.example/config/jsonTextTranslate.json";
        UnityWebRequest www = UnityWebRequest.Get(urlTextTranslate);
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            showPopupInternetError();
        }
        else
        {
            string data = www.downloadHandler.text;
            JSONObject objectJson = new JSONObject(data);
            foreach (var jPacket in objectJson.list)
            {
                LanguageText languageText = new LanguageText(jPacket);
                if (!languageText.isError)
                {
                    this.listLangureText.Add(languageText.lang, languageText);
                }
            }
        }
        www.Dispose();
    }

    /// <summary>
    /// Downloads the sprite pack list and adds each packet that parses without error under its
    /// language code.
    /// </summary>
    IEnumerator readConfigListSprite()
    {
        string urlSprite = "http://cdn.playhub.example/config/jsonListUrlSprite.json";
        UnityWebRequest www = UnityWebRequest.Get(urlSprite);
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            showPopupInternetError();
        }
        else
        {
            string data = www.downloadHandler.text;
            JSONObject objectJson = new JSONObject(data);
            foreach (var jPacket in objectJson.list)
            {
                LanguageSprite languageSprite = new LanguageSprite(jPacket);
                if (!languageSprite.isError)
                {
                    this.listLangure.Add(languageSprite.lang, languageSprite);
                }
            }
        }
        www.Dispose();
    }

    /// <summary>
    /// Fetches the client config, builds a ClientConfig for the chosen language and publishes it
    /// through ConfigClientManager; the done flag is only set on success.
    /// </summary>
    IEnumerator readConfigClient(string langSelect)
    {
        this.isGetConfigClientDone = false;
        string url = "http://cdn.playhub.example/config/jsonConfigClient.json";
        UnityWebRequest www = UnityWebRequest.Get(url);
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            showPopupInternetError();
        }
        else
        {
            string data = www.downloadHandler.text;
            JSONObject objectJson = new JSONObject(data);
            ClientConfig clientConfig = new ClientConfig(objectJson, langSelect);
            ConfigClientManager.ClientConfig = clientConfig;
            this.isGetConfigClientDone = true;
        }
        www.Dispose();
    }

    /// <summary>
    /// Adds a popup from popupInfoPrefab to the popup canvas; its button calls callBackInfoPopup,
    /// which loads AwakeScene.
    /// </summary>
    private void showPopupInternetError()
    {
        GameObject goPopup = Instantiate(this.popupInfoPrefab);
        goPopup.transform.SetParent(this.canvas_popup, false);
        PopupErrorScript errorScript = goPopup.GetComponent<PopupErrorScript>();
        errorScript.SetMessage("Can't Connect to the Internet");
        errorScript.SetOnCallback(delegate ()
        {
            this.callBackInfoPopup();
        });
    }

    /// <summary>
    /// Same popup with an update message; its button goes to callBackUpdateClient.
    /// </summary>
    private void showPopupUpdateClient()
    {
        GameObject goPopup = Instantiate(this.popupInfoPrefab);
        goPopup.transform.SetParent(this.canvas_popup, false);
        PopupErrorScript errorScript = goPopup.GetComponent<PopupErrorScript>();
        errorScript.SetMessage("you must update your game to continue playing.");
        errorScript.SetOnCallback(delegate ()
        {
            this.callBackUpdateClient();
        });
    }

    public void callBackUpdateClient()
    {
        // Uses the config's store link if present, else a market link built from the app
        // identifier, then loads AwakeScene.
        string url = ConfigClientManager.ClientConfig.androidStore;
        if (string.IsNullOrEmpty(url))
        {
            url = URL_RATE_Android + Application.identifier;
        }
        Application.OpenURL(url);
        SceneManager.LoadScene("AwakeScene");
    }

    public void callBackInfoPopup()
    {
        SceneManager.LoadScene("AwakeScene");
    }

    private static bool IsPathInFolder(string folder, string path)
    {
        try
        {
            // Both paths are normalised and the folder gets a trailing separator, so /data/en does
            // not match /data/english/x, and /data/en/../x resolves outside. A path equal to the
            // folder itself does not count as inside, and paths that fail to normalise return
            // false.
            string fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullFolder, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Loads the user config and stores its khash under TVP.KeyHash in PlayerPrefs.
    /// </summary>
    IEnumerator OnLoadDefaultConfig()
    {
        string url = LoginConfig.GetUserConfigJsonUrl();
        UnityWebRequest www = UnityWebRequest.Get(url);
        UserConfigEntity configEntity = null;
        // Wait for download to complete
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            showPopupInternetError();
        }
        else
        {
            string data = www.downloadHandler.text;
            configEntity = JsonUtility.FromJson<UserConfigEntity>(data);
            PlayerPrefs.SetString("TVP.KeyHash", configEntity.khash);
        }
        www.Dispose();
        yield return new WaitUntil(() => configEntity != null);
    }

    /// <summary>
    /// Registers six in-app product ids with the purchasing manager: the app identifier with
    /// suffixes .1 to .6.
    /// </summary>
    IEnumerator LoadIAP()
    {
        string iapItem_1 = string.Format("{0}.1", Application.identifier);
        string iapItem_2 = string.Format("{0}.2", Application.identifier);
        string iapItem_3 = string.Format("{0}.3", Application.identifier);
        string iapItem_4 = string.Format("{0}.4", Application.identifier);
        string iapItem_5 = string.Format("{0}.5", Application.identifier);
        string iapItem_6 = string.Format("{0}.6", Application.identifier);
        var iapItems = new List<string>
        {
            iapItem_1,
            iapItem_2,
            iapItem_3,
            iapItem_4,
            iapItem_5,
            iapItem_6,
        };
        GPManager.Instance.InitializePurchasing(iapItems);
        yield return null;
    }
}
