/*
 * Runs the loading step that fills LobbyManager before the lobby opens. Start queues five loader
 * coroutines by method name, and OnPreloadData runs them one after another, setting
 * PreloadDataScript's loading percent before each. Most loaders send a SmartFox extension request
 * and then wait until a flag or LobbyManager value changes; the OnExt handlers that
 * HandleResponseEvent dispatches to make that change. The top-VIP list and the payment amount
 * config can come over HTTP instead. Remote config must load first, because later loaders read
 * URLs from UserConfig.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using UnityEngine.Networking;
using System;
using UnityEngine.SceneManagement;

public class PreloadHandleEvents : MonoBehaviour {

	/// <summary>
	/// Shared SmartFox connection, taken in Start; every request and the connection check in
	/// OnPreloadData go through it.
	/// </summary>
	private SmartFox sfs;
	/// <summary>
	/// Callbacks stored by StartLoading: _onLoaded gets each finished step's index,
	/// _onLoadingFinished gets true once all steps are done.
	/// </summary>
	private Action<int> _onLoaded = null;
	private Action<bool> _onLoadingFinished = null;

	/// <summary>
	/// Starts at -1 so the first pre-increment in OnPreloadData yields step 0.
	/// </summary>
	private int _loadingIndex = -1;
	/// <summary>
	/// Names of the loader coroutines, run in list order by StartCoroutine(string), so each entry
	/// must match a method on this class exactly.
	/// </summary>
	private List<string> coroutines = new List<string>();
	private bool _running = false;
	/// <summary>
	/// Set by both top-VIP paths (HTTP and SmartFox); OnLoadTopVip waits on it.
	/// </summary>
	private bool isHasResponseTopvip = false;
	/// <summary>
	/// Set at the end of OnExtGetBMChanel whatever the result code; OnLoadBM waits on it.
	/// </summary>
	private bool isFinishGetChanel = false;


	/// <summary>
	/// Channel ids and amounts in the order the HTTP config listed them; OnExtGetBMChanel uses it
	/// to rebuild the channel info in that order.
	/// </summary>
	private List<PMConfig> listPMConfig = new List<PMConfig>();

	void Start () {
		if(SmartFoxConnection.IsInitialized)
		{
			sfs = SmartFoxConnection.Connection;
		}
		else
		{
			//This situation happens when your scene starts directly and it's not the Startup one:
			//go back to the startup scene to restart the connection process

			SceneManager.LoadScene("AwakeScene");
			return;
		}

		// Sent before the listener is registered, so any reply to it is not routed through
		// HandleResponseEvent.
		ServerConnection.Instance.SendInitBuddyListRequest();

		RegisterSFS();
		// Order matters: OnLoadDefaultConfig sets UserConfig, which OnLoadTopVip (vipUrl) and
		// OnLoadBMConfig (uBmCf) read.
		coroutines.Add("OnLoadDefaultConfig");
		coroutines.Add("OnLoadProfile");
		coroutines.Add("OnLoadTopVip");
		coroutines.Add("OnLoadGame");
		coroutines.Add("OnLoadBM");
		// Load data
		StartLoading((idx) => {

		}, (finished) => {
			// Only a true result moves on: the flag is saved in PlayerPrefs and the lobby scene is
			// loaded.
			if (finished)
			{
				PlayerPrefs.SetInt("SELRILIA.NeedRequestBn", 1);
				SceneLoader.LoadScene("LobbyScene");
			}
		});
	}

	private void RegisterSFS()
	{
		// Every extension response from the server comes through this one handler while this
		// object lives.
		sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, HandleResponseEvent);
	}

	// event handler for all the extension response which will distribute to corresponding handle response function
	private void HandleResponseEvent(BaseEvent evt) {

		string cmd = evt.Type;

		if (string.IsNullOrEmpty (cmd)) {
			return;
		}

		// The listener is only registered for EXTENSION_RESPONSE, so this check passes for every
		// event it receives.
		if (cmd.Equals (SFSEvent.EXTENSION_RESPONSE)) {

			OnExtensionResponse (evt);

		}

	}

	void OnExtensionResponse(BaseEvent evt){

		// The server's command name picks the handler; replies to commands not listed here are
		// ignored.
		string cmd = (string)evt.Params ["cmd"];
		SFSObject nDataObj = (SFSObject)evt.Params ["params"];
		if (cmd.Equals (ConstantData.EXT_TOP_VIP)) {
			OnExtGetListTopVip (nDataObj);
		} else if (cmd.Equals (ConstantData.GET_LISTGAME)) {
			OnExtGetListGame (nDataObj);
		} else if (cmd.Equals (ConstantData.EXT_BOMMAU_GET_ENABLE_CHANEL)) {
			OnExtGetBMChanel (nDataObj);
		} else if (cmd.Equals (ConstantData.GET_PROFILE_CMD)) {
			OnExtGetProfile (nDataObj);
		} else if (cmd.Equals ("getReqBuddy")) {
			OnExtGetReqBuddy (nDataObj);
		}

	}

	void OnExtGetReqBuddy(SFSObject dataObject){

		// An error code of 0 means success; for any other code nothing is changed.
		int resultCode = dataObject.GetInt (ConstantData.EXT_ERROR_CODE);
		//				ExceptionCode:E_OK
		if (resultCode == 0) {
			SFSObject data = (SFSObject)dataObject.GetSFSObject ("data");
			if (data.ContainsKey ("listReqFriend")) {
				SFSArray listData = (SFSArray)data.GetSFSArray ("listReqFriend");
				// Only a non-empty request list raises the new-buddy notice; an empty or missing
				// list leaves it as it was.
				if (listData != null && listData.Size () > 0) {
					LobbyManager.Instance.IsNewBuddyNotice = true;
				}
			}
		}
	}

	void OnExtGetProfile(SFSObject dataObject){
		int resultCode = dataObject.GetInt (ConstantData.EXT_ERROR_CODE);
		//				ExceptionCode:E_OK
		if (resultCode == 0){
			SFSObject data = (SFSObject)dataObject.GetSFSObject ("data");
			UserProfileEntity userProfile = new UserProfileEntity ();

			// Each field is copied only when its key is present, so a missing key leaves the
			// entity's default value.
			if (data.ContainsKey (UserDef.USER_ID_VARIABLE)) {
				userProfile.userId = data.GetInt (UserDef.USER_ID_VARIABLE);
			}

			if (data.ContainsKey (UserDef.USER_AVATAR_VARIABLE)) {
				userProfile.avatar = data.GetUtfString (UserDef.USER_AVATAR_VARIABLE);
			}

			if (data.ContainsKey (UserDef.USER_AVATAR_TYPE_VARIABLE)) {
				userProfile.avatarType = data.GetInt (UserDef.USER_AVATAR_TYPE_VARIABLE);
			}

			if (data.ContainsKey (UserDef.USER_VIP_VARIABLE)) {
				userProfile.vip = data.GetInt (UserDef.USER_VIP_VARIABLE);
			}

			if (data.ContainsKey (UserDef.USER_IS_FREE_UPDATE_NAME_VARIABLE)) {
				userProfile.isFreeUpdateName = data.GetBool (UserDef.USER_IS_FREE_UPDATE_NAME_VARIABLE);
			}

			if (data.ContainsKey (UserDef.USER_FULL_NAME_VARIABLE)) {
				userProfile.fullName = data.GetUtfString (UserDef.USER_FULL_NAME_VARIABLE);
			}

			if (data.ContainsKey (UserDef.USER_MONEY_VARIABLE)) {
				userProfile.money = data.GetLong (UserDef.USER_MONEY_VARIABLE);
			}

			if (data.ContainsKey (UserDef.USER_VIP_POINT_VARIABLE)) {
				userProfile.vipPoint = data.GetLong (UserDef.USER_VIP_POINT_VARIABLE);
			}

			if (data.ContainsKey (UserDef.USER_NEXT_POINT_VARIABLE)) {
				userProfile.nextPoint = data.GetLong (UserDef.USER_NEXT_POINT_VARIABLE);
			}

			if (data.ContainsKey (UserDef.USER_REWARDS_NUMBER_VARIABLE)) {
				userProfile.rewardsNumber = data.GetInt (UserDef.USER_REWARDS_NUMBER_VARIABLE);
			}

			if (data.ContainsKey (UserDef.USER_INBOX_NUMBER_VARIABLE)) {
				userProfile.inboxNumber = data.GetInt (UserDef.USER_INBOX_NUMBER_VARIABLE);
			}
			if (data.ContainsKey (UserDef.USER_INBOX_LAST_LOGIN_DAY)) {
				userProfile.lastLoginDay = data.GetUtfString (UserDef.USER_INBOX_LAST_LOGIN_DAY);
			}
			if (data.ContainsKey (UserDef.USER_INBOX_LAST_PAY_DAY)) {
				userProfile.lastPayDay = data.GetUtfString (UserDef.USER_INBOX_LAST_PAY_DAY);
			}
			if (data.ContainsKey (UserDef.USER_INBOX_USERNAME)) {
				userProfile.userName = data.GetUtfString (UserDef.USER_INBOX_USERNAME);
			}
			if (data.ContainsKey (UserDef.USER_INBOX_AMOUNT_PAY)) {
				userProfile.amountPay = data.GetLong (UserDef.USER_INBOX_AMOUNT_PAY);
			}
			// The login log, the AppsFlyer "registration" event and the OneSignal tags are all
			// sent before the profile is stored.
			LogServerManager.Instance.onSendLogLogin (userProfile.userId + string.Empty);
			Dictionary<string, string> eventValues = new Dictionary<string, string> ();
			eventValues.Add ("userid", userProfile.userId + string.Empty);
			AppsFlyer.trackRichEvent ("registration", eventValues);

			OneSignalController.Intance.sendTagOneSignal (userProfile);

			// Storing the profile is what ends the wait in OnLoadProfile.
			LobbyManager.Instance.UserProfile = userProfile;

			// reset local
			LobbyManager.Instance.IsShowChangeName = false;
		} else {
			GetComponent<PreloadDataScript> ().ShowErrorConnectionPopup ();
		}
	}



	void OnExtGetBomMauChanel(SFSObject dataObject){

		int resultCode = dataObject.GetInt (ConstantData.EXT_ERROR_CODE);
		//				ExceptionCode:E_OK
		if (resultCode == 0) {
			SFSObject data = (SFSObject)dataObject.GetSFSObject ("data");
			if (data != null && data.ContainsKey ("ret")) {
				SFSArray arrayData = (SFSArray)data.GetSFSArray ("ret");
				if (arrayData != null) {
					
					for (int i = 0; i < arrayData.Size (); i++) {
						int enableChanel = arrayData.GetInt (i);
					}

				}
			}
		}
	}

	void OnExtGetListGame(SFSObject dataObject){
		int resultCode = dataObject.GetInt (ConstantData.EXT_ERROR_CODE);
		//				ExceptionCode:E_OK
		if (resultCode == 0) {
			SFSObject data = (SFSObject)dataObject.GetSFSObject ("data");
			if (data != null && data.ContainsKey ("games")) {
				SFSArray arrayData = (SFSArray)data.GetSFSArray ("games");
				if (arrayData != null) {
					
					for (int i = 0; i < arrayData.Size (); i++) {
						string gameId = arrayData.GetUtfString (i);
						// Only these four game ids are kept; any other id in the reply is skipped,
						// and OnLoadGame keeps waiting until at least one is stored.
						if (gameId == "shankoemee" || gameId == "hilo" || gameId == "baucua" || gameId == "bugyi") {
							LobbyManager.Instance.SetGames (gameId);
						}
					}

				}
			}
		}
	}



	public void GetTopVipByURL(){
		StartCoroutine (GetTopVipHTTP ());
	}
	IEnumerator GetTopVipHTTP(){

		// Reads vipUrl from UserConfig, so it relies on OnLoadDefaultConfig having run.
		UnityWebRequest www = UnityWebRequest.Get(LobbyManager.Instance.UserConfig.vipUrl);
		int count = 0;
		int totalCount = 1;

		yield return www.SendWebRequest();

		// On a network or HTTP error count becomes 1, equal to totalCount 1, so the flag is still
		// set and loading goes on without VIP items.
		if (www.isNetworkError || www.isHttpError) 
		{
			count = 1;
		}
		else {

			String result = www.downloadHandler.text;
			JSONObject jObject = new JSONObject (result);


			// The response is taken as a JSON array; each element is turned into a TopVipEntity by
			// JsonUtility. An empty array gives 0 == 0 and also sets the flag.
			totalCount = jObject.list.Count;

			foreach(JSONObject jsonObject in jObject.list){

				TopVipEntity topVip = JsonUtility.FromJson<TopVipEntity>(jsonObject.ToString());
				LobbyManager.Instance.SetTopVipItem(topVip);
				count += 1;
			}
		}
		www.Dispose();
		if (count == totalCount) {
			isHasResponseTopvip = true;
		}
		yield return new WaitUntil (() => count == totalCount);

	}


	/// <summary>
	/// Handles the SmartFox reply to EXT_TOP_VIP; each entry in "lVip" becomes a TopVipEntity added
	/// to LobbyManager.
	/// </summary>
	void OnExtGetListTopVip(SFSObject dataObject){
		int resultCode = dataObject.GetInt (ConstantData.EXT_ERROR_CODE);
		//				ExceptionCode:E_OK
		if (resultCode == 0) {
			SFSObject data = (SFSObject)dataObject.GetSFSObject ("data");
			if (data != null && data.ContainsKey ("lVip")) {
				SFSArray arrayData = (SFSArray)data.GetSFSArray ("lVip");
				if (arrayData != null) {
					for(int i=0; i< arrayData.Size(); i++){

						ISFSObject obj = arrayData.GetSFSObject (i);

						TopVipEntity topVip = TopVipEntity.Create (obj);

						LobbyManager.Instance.SetTopVipItem (topVip);


					}

				}
			}
		}
		// Set even when the result code is an error, so OnLoadTopVip never stays blocked on a
		// failed reply.
		isHasResponseTopvip = true;
	}


	/// <summary>
	/// Stores the callbacks and starts the step chain; OnPreloadData reads both callbacks, so they
	/// must be set first.
	/// </summary>
	public void StartLoading(Action<int> onLoaded, Action<bool> onLoadingFinished)
	{
		_onLoaded = onLoaded;
		_onLoadingFinished = onLoadingFinished;
		StartCoroutine (OnPreloadData ());
	}

	IEnumerator OnPreloadData()
	{
		// With no live connection the error popup is shown and the chain stops; neither callback
		// is called.
		if (sfs == null || !sfs.IsConnected) {
			GetComponent<PreloadDataScript> ().ShowErrorConnectionPopup ();
			yield break;
		}
		
		// Step index is advanced on every pass; once it equals the list count all steps are done
		// and the bar is set to 100.
		if(++_loadingIndex == coroutines.Count)
		{
			GetComponent<PreloadDataScript>().loadingPercent = 100;
			yield return new WaitForFixedUpdate();

			_onLoadingFinished(true);
		}
		else
		{
			// Integer division: with 5 steps, indexes 0 to 4 give 0, 20, 40, 60 and 80 percent
			// before each step runs.
			float percent = coroutines.Count > 0 ? _loadingIndex * 100 / coroutines.Count : 100;
			GetComponent<PreloadDataScript>().loadingPercent = percent;
			yield return new WaitForFixedUpdate();

			// Waits for the named loader to finish, then reports its index and recurses for the
			// next step, so steps never overlap.
			yield return StartCoroutine(coroutines[_loadingIndex]);
			_onLoaded(_loadingIndex);

			yield return StartCoroutine(OnPreloadData());
		}
	}

	IEnumerator OnLoadTopVip(){
		// A non-empty vipUrl selects the HTTP path; otherwise a SmartFox request is sent only if
		// no VIP items are cached yet.
		if (!LobbyManager.Instance.UserConfig.vipUrl.Equals (string.Empty)) {
			GetTopVipByURL ();
		} else if (LobbyManager.Instance.TopVipItems.Count == 0) {
			SFSObject newObject = CommonUtils.SFSDataParam ();

			sfs.Send (new ExtensionRequest (ConstantData.EXT_TOP_VIP, newObject));
		}
		// The wait ends only when one of the two response paths sets isHasResponseTopvip.
		yield return new WaitUntil (() => (isHasResponseTopvip == true));

	}

	IEnumerator OnLoadGame(){
		// The request is skipped when games are already cached; either way the step waits until
		// LobbyManager holds at least one game.
		if (LobbyManager.Instance.Games.Count == 0) {
			SFSObject newObject = CommonUtils.SFSDataParam ();
			sfs.Send (new ExtensionRequest (ConstantData.GET_LISTGAME, newObject));
		}
		yield return new WaitUntil (() => (LobbyManager.Instance.Games.Count > 0));
	}
		
	IEnumerator OnLoadProfile()
	{
		// The friend-request and profile requests are sent only when no profile is stored yet;
		// both carry the client IP saved under TVP.UserIP.
		if (LobbyManager.Instance.UserProfile == null) {

			SFSObject buddyParams = CommonUtils.SFSDataParam ();
			buddyParams.PutUtfString ("ClientIP", PlayerPrefs.GetString("TVP.UserIP"));
			
			sfs.Send (new ExtensionRequest ("getReqBuddy", buddyParams));

			SFSObject profileParams = CommonUtils.SFSDataParam ();
			profileParams.PutUtfString ("ClientIP", PlayerPrefs.GetString("TVP.UserIP"));
			sfs.Send (new ExtensionRequest (ConstantData.GET_PROFILE_CMD, profileParams));

		}


		yield return new WaitUntil (() => (LobbyManager.Instance.UserProfile != null));
	}
		
	IEnumerator OnLoadDefaultConfig()
	{
        // The URL contains Application.version, so each app version reads its own config file.
        UnityWebRequest www = UnityWebRequest.Get(LoginConfig.GetUserConfigJsonUrl());

		yield return www.SendWebRequest();

		// On failure the error popup is shown, and the WaitUntil below keeps the step open until a
		// UserConfig is set.
		if (www.isNetworkError || www.isHttpError) 
		{
			GetComponent<PreloadDataScript>().ShowErrorConnectionPopup();
		}
		else {
			String result = www.downloadHandler.text;

			// The highlight and auto-join configs are copied out of the parsed UserConfig into
			// their own LobbyManager fields.
			LobbyManager.Instance.UserConfig = JsonUtility.FromJson<UserConfigEntity> (result);
			LobbyManager.Instance.GameHighlightConfig = LobbyManager.Instance.UserConfig.game_highlight;
			LobbyManager.Instance.GameAutoJrConfig = LobbyManager.Instance.UserConfig.game_autojr;
		}
		www.Dispose();

		yield return new WaitUntil (() => (LobbyManager.Instance.UserConfig != null));


	}

	/// <summary>
	/// Downloads the payment amount config and records, per channel id, the amounts allowed, in
	/// LobbyManager.ConfigBM and in listPMConfig.
	/// </summary>
	IEnumerator OnLoadBMConfig()
	{
		string url = LobbyManager.Instance.UserConfig.uBmCf;
		// Fills the %uid%, %version% and %appname% placeholders; a uBmCf without placeholders
		// passes through unchanged.
		url = url.Replace ("%uid%", ServerConnection.Instance.GetUserID().ToString()).Replace ("%version%", Application.version).Replace("%appname%", Application.identifier);

		// When uBmCf is empty no request is made, ConfigBM stays as it was, and OnLoadBM only
		// sends the channel request if ConfigBM already has entries.
		if (!url.Equals (string.Empty)) {
			UnityWebRequest www = UnityWebRequest.Get(url);

			yield return www.SendWebRequest();

			if (www.isNetworkError || www.isHttpError) 
			{
				GetComponent<PreloadDataScript>().ShowErrorConnectionPopup();
			}
			else {
				// Both stores are cleared before parsing so a reload replaces the earlier amounts
				// rather than adding to them.
				LobbyManager.Instance.ConfigBM.Clear ();
				listPMConfig.Clear ();
				String result = www.downloadHandler.text;
				JSONObject jObject = new JSONObject (result);
				try{
					JSONObject channels = jObject.GetField ("bachannel");

					// "bachannel" maps channel id strings to arrays of amounts, e.g. key "3" with
					// [10, 20] yields channel 3 with amounts 10 and 20.
					foreach (string key in channels.keys) {
						PMConfig config = new PMConfig();
						JSONObject amounts = channels.GetField (key);
						// int.Parse throws on a non-numeric key; the catch below logs it and keeps
						// whatever channels were already parsed.
						int chanelId = int.Parse (key);
						config.chanelId = chanelId;
						config.listAmount = new List<long> ();

						for (int i = 0; i < amounts.list.Count; i++) {
							long amount = amounts.list [i].i;
							LobbyManager.Instance.SetConfigBM (chanelId, amount);

							config.listAmount.Add (amount);
						}
						listPMConfig.Add (config);
					}
				}catch(Exception ex){
					Debug.Log ("Parse BM Error: " + ex.ToString ());
				}
			}
			www.Dispose();
		}

		yield return null;

	}

	IEnumerator OnLoadBM()
	{
		// The amount config has to be known before the channel reply arrives, since
		// OnExtGetBMChanel filters against ConfigBM.
		yield return StartCoroutine (OnLoadBMConfig());

		// With no configured channels the channel request and its wait are skipped, and the step
		// ends at once.
		int checkChannel = LobbyManager.Instance.ConfigBM.Count;

		if (checkChannel > 0) {

			if (sfs != null && sfs.IsConnected) {
				SFSObject newObject = CommonUtils.SFSDataParam ();

				sfs.Send (new ExtensionRequest (ConstantData.EXT_BOMMAU_GET_ENABLE_CHANEL, newObject));
			} else {
				GetComponent<PreloadDataScript> ().ShowErrorConnectionPopup ();
			}

			// Waits for OnExtGetBMChanel to run; if the connection was down and nothing was sent,
			// the error popup is shown and its close goes back to AwakeScene.
			yield return new WaitUntil (() => (isFinishGetChanel == true));

		}
	}

	/// <summary>
	/// Keeps only channels present in ConfigBM and only items whose amount is listed for that
	/// channel, then reorders them to match listPMConfig.
	/// </summary>
	void OnExtGetBMChanel(SFSObject dataObject){
		int resultCode = dataObject.GetInt (ConstantData.EXT_ERROR_CODE);
		//				ExceptionCode:E_OK
		if (resultCode == 0) {
			SFSObject data = (SFSObject)dataObject.GetSFSObject ("data");
			if (data != null && data.ContainsKey ("ret")) {
				if(data.ContainsKey ("paymentCateArr")){
					SFSArray paymentCateArr = (SFSArray)data.GetSFSArray ("paymentCateArr");
					if (paymentCateArr != null) {
						
						for (int i = 0; i < paymentCateArr.Size (); i++) {

							ISFSObject chanel = paymentCateArr.GetSFSObject (i);
							
							// A channel entry missing any of the four keys is skipped entirely.
							if (chanel.ContainsKey ("name") && chanel.ContainsKey ("displayName") && chanel.ContainsKey ("id") && chanel.ContainsKey ("pm")) {
								
								string chanelName = chanel.GetUtfString ("name");
								string displayName = chanel.GetUtfString ("displayName");
								int chanelId = chanel.GetInt ("id");
								if (LobbyManager.Instance.ConfigBM.ContainsKey (chanelId)) {
									LobbyManager.Instance.SetBomMauChanelInfo (chanelId, chanelName, displayName);
								}

								SFSArray pms = (SFSArray)chanel.GetSFSArray ("pm");
								
								for (int j = 0; j < pms.Size (); j++) {
									
									ISFSObject pm = pms.GetSFSObject (j);
									
									BomMauItemEntity bomMau = BomMauItemEntity.Create (pm);
									// Items are added only when their amount is among the
									// configured amounts for that channel.
									if (LobbyManager.Instance.ConfigBM.ContainsKey (chanelId) && LobbyManager.Instance.ConfigBM [chanelId].Contains(bomMau.amount)) {
										LobbyManager.Instance.AddBomMauChanelInfoData (chanelId, bomMau);
									}


								}

							}

						}

					}
				}
			}
		}

		// Reordering runs only when the HTTP config produced channels; otherwise the server's
		// order stays.
		if (listPMConfig.Count > 0) {
			// A copy is taken before Clear so the filtered entries can still be read while the
			// channel info is rebuilt.
			Dictionary<int, BomMauChanelInfo> cacheList = new Dictionary<int, BomMauChanelInfo> (LobbyManager.Instance.BomMauChanelInfos);
			LobbyManager.Instance.BomMauChanelInfos.Clear ();
			foreach (PMConfig config in listPMConfig) {
				int chanelId = config.chanelId;
				// Rebuilt in listPMConfig order: channels the server didn't return are dropped,
				// and items follow the config's amount order, e.g. config [20, 10] puts the 20
				// item before the 10 item.
				if (cacheList.ContainsKey (chanelId)) {
					BomMauChanelInfo chanelUpdate = cacheList [chanelId];
					LobbyManager.Instance.SetBomMauChanelInfo (chanelId, chanelUpdate.ChanelName, chanelUpdate.DisplayName);

					foreach (long amount in config.listAmount) {
						// Find returns the first item with that amount; amounts with no matching
						// item are skipped.
						BomMauItemEntity itemEntity = chanelUpdate.BomMauItems.Find (x => x.amount == amount);
						if (itemEntity != null) {
							LobbyManager.Instance.AddBomMauChanelInfoData (chanelId, itemEntity);
						}
					}
				}
			}
		}

		// Set even after an error code or an empty reply, so OnLoadBM always gets past its wait
		// once a reply arrives.
		isFinishGetChanel = true;
	}

}

/// <summary>
/// One channel from the HTTP payment config: its id and its amounts in the order the config listed
/// them.
/// </summary>
class PMConfig{
	public int chanelId;
	public List<long> listAmount;
}
