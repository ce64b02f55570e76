/*
 * Runs the login screen, where the Facebook login works only after the Facebook SDK has finished
 * starting up. The guest login swaps the two login buttons for a name field and a begin button.
 * Both paths store the player's identity on GameManager.instance and then load the MainMenu scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class LoginManagerScript : MonoBehaviour {

	public Button facebookButton;
	public InputField guestNameInput;
	public Button guestLoginButton;
	public Button beginButton;
	public Text guestNameQueryLabel;

	// Use this for initialization
	void Start () {
		// The component's enabled flag is used as a ready flag: facebookLoginPressed ignores
		// presses until the FB.Init callback SetInit turns it back on.
		enabled = false;
		guestNameInput.gameObject.SetActive (false);
		beginButton.gameObject.SetActive (false);
		guestNameQueryLabel.gameObject.SetActive (false);
		FB.Init (SetInit, OnHideUnity);
	}

	private void SetInit(){
		enabled = true;
	}

	private void OnHideUnity(bool isGameShown) {
		Debug.Log ("OnHideUnity");
	}

	public void facebookLoginPressed() {
		if (!enabled) {
			return;
		}
		Debug.Log ("Login Pressed");
		List<string> permissions = new List<string> ();
		permissions.Add ("public_profile");
		Debug.Log ("FB PERMS: " + permissions);
		// LoginCallback goes on only when FB.IsLoggedIn is true, so a cancelled or failed login
		// leaves this screen as it is.
		FB.LogInWithReadPermissions (permissions,  LoginCallback);
	}

	public void guestLoginPressed() {
		guestNameInput.gameObject.SetActive (true);
		beginButton.gameObject.SetActive (true);
		guestNameQueryLabel.gameObject.SetActive (true);
		facebookButton.gameObject.SetActive (false);
		guestLoginButton.gameObject.SetActive (false);
	}

	public void beginButtonpressed() {
		// An empty name does nothing, so the player stays on the guest form.
		if (guestNameInput.text.Length > 0) {
			GameManager.instance.userId = guestNameInput.text;
			GameManager.instance.setGuestInfo ();
			Application.LoadLevel ("MainMenu");
		}
	}

	private void LoginCallback(ILoginResult result) {
		if (FB.IsLoggedIn) {
			//AccessToken and UserId really important
			OnLoggedIn();
		}
	}

	private void OnLoggedIn() {
		string fbToken = AccessToken.CurrentAccessToken.TokenString;
		string userId = AccessToken.CurrentAccessToken.UserId;

		Debug.Log ("User Id: "+ userId);
		GameManager.instance.setFacebookInfo (fbToken, userId);
		Application.LoadLevel ("MainMenu");
	}
}
