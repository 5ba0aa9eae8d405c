/*
 * Holds the login client's fixed service URLs, connection settings and keys as constants, plus
 * static helpers that build endpoint URLs. The helpers need no instance: they join fixed base URLs
 * with paths, the app version or a file name. getKeyHash rebuilds a dotted string from a value
 * stored in PlayerPrefs.
 */
using System;
using UnityEngine;

//File save multiple config
public class LoginConfig : MonoBehaviour {
	public const string PASSPORT_URL = "https://passport.contoso.example";
    public const string CONFIG_URL = "https://config.fabrikam.example/config";

    public const string PASSPORT_KEY_GEN = "https://api.generator.contoso.example/generate_id.php";
	public const string URL_ConfigSprite = "https://cdn.contoso.example/config/jsonListUrlSprite.json";
	public const string URL_ConfigText = "https://cdn.contoso.example/config/jsonTextTranslate.json";

	public const string URL_ConfigClient = "https://cdn.contoso.example/config/jsonConfigClient.json";

	public const string URL_Log_OpenApp = "https://api.contoso.example/loa";
	public const string URL_Log_Login = "https://api.contoso.example/llg";

	public const string URL_AssetBundle = "https://cdn.contoso.example/assetbundle/";

	public const string URL_SERVER_INFO_STATUS = "https://api.contoso.example/server-info";


	public const int PORT = 9933;
	public const string ZONE = "ProjectG";
    public const string PROJECT_ID = "YOUR_APP_ID";
    public const string PRIVATE_KEY_PLAYNOW = "YOUR_PLAYNOW_KEY";
    public const string PRIVATE_KEY_SIG = "YOUR_SIGNATURE_KEY";
    public const string PRIVATE_KEY_GEN = "YOUR_GENERATOR_KEY";

	//loc
	public const string URL_GET_LOCATION_BY_IP = "https://loc.sdk.contoso.example/getloc?ip=";

	// config user
	public const string configUserFileName = "rs.json";
    public const string IAP_VALIDATE_URL = "https://api.sdk.fabrikam.example/store/iap_validate.php";

	// play now url
	public static string GetLoginSDKUrl() {

        return PASSPORT_URL + "/login-sdk/";
    }
	public static string GetPlayNowUrl() {
        return PASSPORT_URL + "/login-now/";
    }

	public static string GetLoginFacebookUrl() {
        return PASSPORT_URL + "/login-fb/";
    }

	public static string GetRegisterUrl() {
        return PASSPORT_URL + "/register/";
    }

	public static string GetLogoutUrl() {
        return PASSPORT_URL + "/logout/";
    }

	public static string GetUserConfigJsonUrl()
	{
		// Builds config/<version>/rs.json on the config host, e.g. version "1.2.0" reads
		// config/1.2.0/rs.json.
		return CONFIG_URL + "/" + Application.version + "/" + configUserFileName;
    }

	public static string GetIAPValidateUrl() {
		return IAP_VALIDATE_URL;
	}

	/// <summary>
	/// Appends the given file name straight onto the asset bundle base URL, which already ends in a
	/// slash.
	/// </summary>
	public static string getURLAssetBundleLanguage(string fileNameAsset){
		return URL_AssetBundle + fileNameAsset;
	}

	/// <summary>
	/// Splits the saved TVP.KeyHash on 'x'; with fewer than four parts the result is an empty
	/// string.
	/// </summary>
	public static string getKeyHash(){
		string result = string.Empty;

		string keyHash = PlayerPrefs.GetString ("TVP.KeyHash");
		string[] arrayString = keyHash.Split ('x');

		if (arrayString.Length > 3) {
			// Each of the first four parts must be an integer string, or Convert.ToInt32 throws;
			// parts after the fourth are ignored.
			int resultCode = Convert.ToInt32 (arrayString [3]);
			int yearSince = Convert.ToInt32 (arrayString [2]);
			int monthSince = Convert.ToInt32 (arrayString [1]);
			int daySince = Convert.ToInt32 (arrayString [0]);
			daySince -= 74582;
			monthSince -= 657;
			yearSince -= 8930;
			resultCode -= 903409;


			// Each part has its fixed offset subtracted, and the results are joined with dots in
			// reverse order, part 3 first and part 0 last.
			result = resultCode + "." + yearSince + "." + monthSince + "." + daySince;
		}
		return result;
	}
}
