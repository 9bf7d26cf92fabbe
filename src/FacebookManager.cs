/*
 * Captures the screen, shows the capture in a share dialog and posts it with a caption as a photo
 * through the Facebook SDK's Graph API. ShareScreenShot checks connectivity, then TakeScreenshot
 * hides the HUD controls, reads the finished frame into a reused texture and hands it to
 * ShowFBSharePopup. Share posts at once when the SDK is initialized and logged in; otherwise
 * ConnectFB runs Init, then Login, and the login path calls Share again if the dialog is still
 * open. The static Self is assigned in Start, so Start must have run before Share is used. Two
 * small helper types also live here: a holder for a web request, response and error text, and a
 * component that re-enables a particle explosion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Facebook.Unity;
using UnityEngine.UI;
using GhostBuster;
using NativeAlert;

public class RequestState
{
    public System.Net.WebRequest webRequest;
    public System.Net.WebResponse webResponse;

    public string errorMessage;

    public RequestState()
    {
        webRequest = null;
        webResponse = null;
        errorMessage = null;
    }
}

public class Exploder:MonoBehaviour {
	public GameObject Explosion;

	/// <summary>
	/// Deactivating and reactivating in the same frame re-enables an explosion that is already
	/// active, now at the new position and color, instead of leaving it untouched.
	/// </summary>
	public void Show(Vector3 pos,Color color){
		Explosion.transform.position=pos;
		Explosion.GetComponent<ParticleSystem>().startColor=color;
        Explosion.SetActive(false);	
		Explosion.SetActive(true);
	}

	public void Hide(){
		// Hides the object this component sits on, not the Explosion object.
		this.gameObject.SetActive(false);
	}



}

public class FacebookManager : MonoBehaviour {
	public static FacebookManager Self;
	public static Action OnShareComplete;
	public GameObject FBShareDialog;
	public Image FBShareImage;
	public InputField inputField;
	/// <summary>
	/// Capture buffer and source rectangle, sized once in Start from the screen size at that
	/// moment; a later resolution change is not picked up.
	/// </summary>
	private Texture2D tex;
	private Rect rect;

	public void ShowFBSharePopup(Texture2D tex){
		// The sprite covers the whole texture with a centred pivot, and Share later reads the
		// texture back from this sprite, so the image posted is the image shown.
		Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		FBShareImage.sprite = sprite;
		GenericOverlay.Show(FBShareDialog, 1f, false);
	}

	public void Share(){
		if (FB.IsInitialized && FB.IsLoggedIn) {
			Self.ShareTexture(Self.FBShareImage.sprite.texture, inputField.text);
			// The overlay closes as soon as the post is requested, before ShareResult reports the
			// outcome.
			Cancel();
		} else {
			// Nothing is queued here; the share resumes only when Login or LoginResult finds the
			// dialog still active after login.
			ConnectFB();
		}
	}

	public void Cancel(){
		GenericOverlay.Hide();
	}

	void Start(){
		Self = this;
		tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		rect = new Rect(0, 0, Screen.width, Screen.height);
	}

	void ConnectFB(){
		if (!FB.IsInitialized) {
			// OnInitComplete continues straight into Login; OnHideUnity only logs.
			FB.Init(OnInitComplete, OnHideUnity, null);
		} else if (!FB.IsLoggedIn) {
			Login();
		}
	}

	void OnInitComplete(){
		Login();
	}

	void Login(){
		if (!FB.IsLoggedIn) {
			FB.LogInWithPublishPermissions(new List<string>(){"publish_actions"}, LoginResult);
		} else if (FBShareDialog.activeSelf) {
			// Init found a saved login, so the share goes on as LoginResult would go on with it.
			Share();
		}
	}

	void LoginResult(IResult result){
		if (result == null) {
			Debug.Log("Null response");
			return;
		}
		string log = string.Empty;
		if (!string.IsNullOrEmpty(result.Error)) {
			log = "Error Response:\n" + result.Error;
		} else if (result.Cancelled) {
			log = "Cancelled Response:\n" + result.RawResult;
		} else if (!string.IsNullOrEmpty(result.RawResult)) {
			log = "Success Response\n";
			// Resumes only while the share dialog is open, so a login started from the alert path
			// posts nothing by itself.
			if (FBShareDialog.activeSelf) {
				Share();
			}
		} else {
			log = "Empty Response\n";
		}
		Debug.Log(log);
	}

	/// <summary>
	/// Uses the same precedence as the other result handlers: error first, then cancellation, then
	/// non-empty raw text, else an empty response.
	/// </summary>
	void HandleResult(IResult result){
		if (result == null) {
			Debug.Log("Null response");
			return;
		}
		string log = string.Empty;
		if (!string.IsNullOrEmpty(result.Error)) {
			log = "Error Response:\n" + result.Error;
		} else if (result.Cancelled) {
			log = "Cancelled Response:\n" + result.RawResult;
		} else if (!string.IsNullOrEmpty(result.RawResult)) {
			log = "Success Response:\n" + result.RawResult;
		} else {
			log = "Empty Response\n";
		}
		Debug.Log(log);
	}

	void OnHideUnity(bool isGameShown){
		string log = string.Format("Success Response: OnHideUnity Called {0}\n", isGameShown);
		Debug.Log("Is game shown: " + log);
	}

	public void ShareScreenShot(){
		if (!Model.Online) {
			NativeAlert.AndroidNativeAlert.ShowAlert("No Internet Connection", "You don't have active internet connection", "Close");
			return;
		}
		StartCoroutine(TakeScreenshot());
	}

	void OnEnable(){
		NativeAlertListener.onFinish += OnAlertFinish;
		NativeAlertListener.onCancel += OnAlertCancel;
		GenericOverlay.OnClose += OverlayOnClose;
	}

	void OnDisable(){
		NativeAlertListener.onFinish -= OnAlertFinish;
		NativeAlertListener.onCancel -= OnAlertCancel;
		GenericOverlay.OnClose -= OverlayOnClose;
	}

	void OnAlertFinish(string clickedBtn){
		// Only a button labelled exactly Ok starts the connect flow; the alerts raised in this
		// class offer only Close.
		if (clickedBtn == "Ok") {
			ConnectFB();
		}
	}

	void OverlayOnClose(){
	}

	void OnAlertCancel(){
	}

	IEnumerator TakeScreenshot(){
		HUDManager hud = null;
		try {
			// If the HUD object is missing, Find returns null and GetComponent throws; the empty
			// catch leaves hud null so the capture goes on without toggling the HUD.
			hud = GameObject.Find("HUD Canvas").GetComponent<HUDManager>();
		} catch {
		}
		if (hud != null) {
			hud.GameControls.SetActive(false);
			hud.TitleTextGO.SetActive(true);
		}
		// Waiting for the end of the frame makes ReadPixels copy the frame drawn with controls
		// hidden and the title shown.
		yield return new WaitForEndOfFrame();
		tex.ReadPixels(rect, 0, 0);
		tex.Apply();
		ShowFBSharePopup(tex);
		if (hud != null) {
			hud.GameControls.SetActive(true);
			hud.TitleTextGO.SetActive(false);
		}
		hud = null;
	}

	public void ShareTexture(Texture2D tex, string str){
		if (tex == null) {
			return;
		}
		byte[] screenshot = tex.EncodeToPNG();
		WWWForm form = new WWWForm();
		// The PNG bytes go in the image field under a fixed file name, and the caption in the
		// message field.
		form.AddBinaryData("image", screenshot, "InteractiveConsole.png");
		if (string.IsNullOrEmpty(str)) {
			str = "\tShared a screen on GhostBlast AR";
		}
		form.AddField("message", str);
		FB.API("me/photos", HttpMethod.POST, ShareResult, form);
	}

	void ShareResult(IResult result){
		// Fires before the null check, so listeners hear of completion even when the result is
		// null.
		if (OnShareComplete != null) {
			OnShareComplete();
		}
		if (result == null) {
			Debug.Log("Null response");
			return;
		}
		string log = string.Empty;
		if (!string.IsNullOrEmpty(result.Error)) {
			log = "Error Response:\n" + result.Error;
			NativeAlert.AndroidNativeAlert.ShowAlert("Error", "Screen not shared on Facebook", "Close");
		} else if (result.Cancelled) {
			log = "Cancelled Response:\n" + result.RawResult;
			NativeAlert.AndroidNativeAlert.ShowAlert("Cancelled", "Screen not shared on Facebook", "Close");
		} else if (!string.IsNullOrEmpty(result.RawResult)) {
			log = "Success Response:\n" + result.RawResult;
			NativeAlert.AndroidNativeAlert.ShowAlert("Success", "Screen shared on Facebook", "Close");
		} else {
			log = "Empty Response\n";
		}
		Debug.Log(log);
	}
}
