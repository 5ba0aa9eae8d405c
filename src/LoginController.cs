/*
 * Drives the login screen: it switches between the base, email-login and register forms, sets
 * button labels, and shows the loading panel. It also clears error text after a delay and raises
 * error popups. Once either popup is shown, isShowErrorPopup blocks further loading-panel changes,
 * and the popup's callback reloads LoginScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Purchasing;

public class LoginController : MonoBehaviour {

	/// <summary>
	/// Text keys passed to TextLanguageComponent.SetText along with the matching TextDefined label.
	/// </summary>
	public static readonly string LOGIN_BTN_TEXT_CONTINUE = "LOGIN_BTN_CONTINUE";
	public static readonly string LOGIN_BTN_TEXT_LOGINFB = "LOGIN_BTN_LOGINFB";
	public static readonly string LOGIN_BTN_TEXT_CONTINUE_FB = "LOGIN_BTN_CONTINUE_FB";

	// message show
	public Text errorText;

	// form change

	public GameObject _baseForm;
	public GameObject _loginEmailForm;
	public GameObject _registerForm;

	// login input field
	public InputField inputEmailLoginForm;
	public InputField inputPasswordLoginForm;

	// register input field
	public InputField inputEmailRegisterForm;
	public InputField inputPasswordRegisterForm;

	// text message
	private bool isShowErrorMsg = false;

	/// <summary>
	/// Seconds the error text stays visible before HideErrorMsg clears it.
	/// </summary>
	private float timeToShow = 5f;

	public Button buttonPlayNow;
	public Button buttonFacebook;

	public GameObject panelLoading;

	public Transform transformLogin;

	public GameObject popupNotice;

	/// <summary>
	/// Set once a popup is shown; from then on ShowLoading does nothing.
	/// </summary>
	private bool isShowErrorPopup = false;

	void Start() {
		// A saved TVP.Timestamp switches the play-now label to the continue text; the label is the
		// button's first child.
		string ts = PlayerPrefs.GetString("TVP.Timestamp");
        if (!string.IsNullOrEmpty (ts)) {

			buttonPlayNow.transform.GetChild (0).GetComponent<TextLanguageComponent> ().SetText (LOGIN_BTN_TEXT_CONTINUE, TextDefined.TEXT_BTN_LABEL_CONTINUE);
		}

		// A loading timeout is treated as a lost connection and raises the no-internet popup.
		panelLoading.GetComponent<LoadingController> ().SetOnLoadingTimeout (() => {
			ShowNoInternetPopup ();
		});
	}

	void Update() {
		// The flag is cleared at the start of HideErrorMsg, so one coroutine starts each time the
		// flag is set.
		if (isShowErrorMsg) {
			StartCoroutine (HideErrorMsg ());
		}
	}

	// process hide error message
	IEnumerator HideErrorMsg() {
		isShowErrorMsg = false;
		yield return new WaitForSeconds (timeToShow);
		this.errorText.text = string.Empty;
	}

	// change on screen

	public void ChangeToEmailLoginForm() {

		this._baseForm.gameObject.SetActive (false);
		this._loginEmailForm.gameObject.SetActive (true);
	}

	public void ChangeToRegisterForm() {
		this._baseForm.gameObject.SetActive (false);
		this._registerForm.gameObject.SetActive (true);
	}

	/// <summary>
	/// Shows the base form and hides both sub-forms, whichever one was open.
	/// </summary>
	public void ChangeToBaseForm() {
		this._baseForm.gameObject.SetActive (true);
		this._loginEmailForm.gameObject.SetActive (false);
		this._registerForm.gameObject.SetActive (false);
	}

	public void ShowLoading(bool isShow) {
		// Once an error popup is up, show and hide requests are both ignored, so the panel keeps
		// its last state.
		if (isShowErrorPopup) {
			return;
		}
		if (panelLoading != null) {
			panelLoading.GetComponent<LoadingController> ().ShowLoading (isShow);
		}
	}

	public void SetTextFBButton(bool isLoggedIn){

		if (buttonFacebook != null) {
			// The label also lives on the first child; true picks the continue-with-Facebook text,
			// false the login-with-Facebook text.
			if (isLoggedIn) {
				buttonFacebook.transform.GetChild(0).GetComponent<TextLanguageComponent> ().SetText (LOGIN_BTN_TEXT_CONTINUE_FB, TextDefined.TEXT_BTN_LABEL_CONTINUE_FACEBOOK);
			} else {
			buttonFacebook.transform.GetChild(0).GetComponent<TextLanguageComponent> ().SetText (LOGIN_BTN_TEXT_LOGINFB, TextDefined.TEXT_BTN_LABEL_LOGIN_FACEBOOK);
			}
		}

	}

	public void ShowNoInternetPopup(){
		// Must run before isShowErrorPopup is set below, or ShowLoading would ignore the hide.
		ShowLoading (false);

		GameObject loginERPopup = GameObject.Instantiate (popupNotice) as GameObject;
		string messageText = "There is no Internet connection";
		loginERPopup.GetComponent<PopupErrorScript> ().SetTitle ("ERROR");
		loginERPopup.GetComponent<PopupErrorScript> ().SetMessage (messageText);
		loginERPopup.transform.SetAsLastSibling ();
		// Closing the popup reloads LoginScene, which starts a fresh controller with
		// isShowErrorPopup false.
		loginERPopup.GetComponent<PopupErrorScript> ().SetOnCallback (() => {
			SceneLoader.LoadScene("LoginScene");
		});
		// worldPositionStays false makes the popup keep its own local layout under transformLogin.
		loginERPopup.transform.SetParent (transformLogin, false);
		isShowErrorPopup = true;
	}

	/// <summary>
	/// Same flow as the no-internet popup, titled "Register", with the given message; closing it
	/// also reloads LoginScene.
	/// </summary>
	public void ShowNoticePopup(string msg){
		ShowLoading (false);

		GameObject loginERPopup = GameObject.Instantiate (popupNotice) as GameObject;
		loginERPopup.GetComponent<PopupErrorScript> ().SetTitle ("Register");
		loginERPopup.GetComponent<PopupErrorScript> ().SetMessage (msg);
		loginERPopup.transform.SetAsLastSibling ();
		loginERPopup.GetComponent<PopupErrorScript> ().SetOnCallback (() => {
			SceneLoader.LoadScene("LoginScene");
		});
		loginERPopup.transform.SetParent (transformLogin, false);
		isShowErrorPopup = true;
	}

}
