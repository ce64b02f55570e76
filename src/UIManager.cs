/*
 * Connects menu buttons to scene loads, game-mode setup on the GameManager singleton, and share
 * pages opened in the browser. LoadScene is the main path: it shows the loading screen, logs the
 * scene name to analytics when a tracker is assigned, loads the level and clears any pending
 * deferred load. loadDelayedScene and transitionFinished work as a pair: the first stores a
 * target, and the second performs that load once. A mode setter is meant to run before avatar
 * selection, because selectPlayer1Avatar branches on the isMultiplayer and isStoryMode flags it
 * leaves behind.
 */
using UnityEngine;

public class UIManager : MonoBehaviour {


	/// <summary>
	/// Prepended to the query string of every Facebook share below.
	/// </summary>
	private const string FACEBOOK_APP_ID = "YOUR_FACEBOOK_APP_ID";
	private const string FACEBOOK_URL = "http://www.facebook.com/dialog/feed";
	
	//twitter variables
	private const string TWITTER_ADDRESS = "http://twitter.com/intent/tweet";
	/// <summary>
	/// Sent as the lang parameter of each tweet intent.
	/// </summary>
	private const string TWEET_LANGUAGE = "en";



	/// <summary>
	/// Optional; Unity's object truth test skips logging when this is unassigned or destroyed.
	/// </summary>
	public GoogleAnalyticsV3 googleAnalytics;
	/// <summary>
	/// Deferred target and flag, written by loadDelayedScene and consumed by transitionFinished.
	/// </summary>
	string levelToLoad;
	bool waitingToLoad = false;
	
	public void LoadScene(string level){
        LoadScreen.show();
		
		if(googleAnalytics){
			
			googleAnalytics.LogScreen(level);
		}
		Application.LoadLevel(level);		
		// Clearing the flag here stops a later transitionFinished from loading a scene a second
		// time.
		waitingToLoad = false;	
	}

	/// <summary>
	/// Only records the scene; nothing loads until transitionFinished is called.
	/// </summary>
	public void loadDelayedScene(string scene){
		levelToLoad = scene;
		waitingToLoad = true;
	}

	public void transitionFinished(){
		if(waitingToLoad){
			// Cleared before loading so the deferred load runs only once per request.
			waitingToLoad = false;
			LoadScene(levelToLoad);
			levelToLoad = string.Empty;

		}
	}
	
	public void LoadURL(string url){
		Application.OpenURL(url);
	}
	
	/// <summary>
	/// Reloads the current scene by index, with the loading screen but no analytics entry.
	/// </summary>
	public void ReloadGame(){

        LoadScreen.show();
        
		Application.LoadLevel(Application.loadedLevel);
	}
	

	public void QuitGame(){
		Application.Quit();
	}
	
	/// <summary>
	/// Resets story progress to the first level and a zero score and rebuilds only player 1's
	/// session; no scene loads here, so the avatar screen that follows reads isStoryMode to route
	/// to the intro.
	/// </summary>
	public void setStoryMode(){
		GameManager.instance.isMultiplayer=false;
		GameManager.instance.currentStoryLevel = 0;
		GameManager.instance.isStoryMode=true;
		GameManager.instance.totalStoryScore = 0;
		GameManager.instance.player1GameSession = new GameSession();
		GameManager.instance.player1GameSession.samurai = new Samurai();
		GameManager.instance.player1GameSession.samurai.score =0;
	}
	
	/// <summary>
	/// Rebuilds both player sessions with zero scores, turns story mode off, then opens the one- or
	/// two-player avatar screen.
	/// </summary>
	public void setGameType(bool isMultiplayer){
		GameManager.instance.isMultiplayer=isMultiplayer;
		GameManager.instance.player1GameSession = new GameSession();
		GameManager.instance.player1GameSession.samurai = new Samurai();
		GameManager.instance.player1GameSession.samurai.score =0;
		GameManager.instance.player2GameSession = new GameSession();
		GameManager.instance.player2GameSession.samurai = new Samurai();
		GameManager.instance.player2GameSession.samurai.score =0;
		GameManager.instance.isStoryMode = false;
		if(isMultiplayer){
			GameManager.instance.isStoryMode=false;
			LoadScene("AvatarSelectMulti1");
		}
		else{
			GameManager.instance.isStoryMode=false;
			LoadScene("AvatarSelectSingle");
		}
	}
	
	/// <summary>
	/// Loads directly rather than through LoadScene, so there is no loading screen and no analytics
	/// entry.
	/// </summary>
	public void setLevel(string newLevelString){
		Debug.Log("Level Selected " + newLevelString);
		GameManager.instance.levelString=newLevelString;
		Application.LoadLevel(newLevelString);
	}
	
	/// <summary>
	/// Multiplayer is tested first and wins over story mode: multiplayer goes to the second avatar
	/// screen, story mode to the intro, and any other mode to level select.
	/// </summary>
	public void selectPlayer1Avatar(int avatarId){
		GameManager.instance.setPlayer1Avatar(avatarId);
		if(GameManager.instance.isMultiplayer){
			Application.LoadLevel("AvatarSelectMulti2");
		}
		else if(GameManager.instance.isStoryMode){
			Application.LoadLevel("GrannyOS_Intro");
		}
		else{
			Application.LoadLevel("LevelSelect");
		}
	}
	
	public void selectPlayer2Avatar(int avatarId){
		GameManager.instance.setPlayer2Avatar(avatarId);
		Application.LoadLevel("LevelSelectMulti");
	}
	
	public void submitScore(){
		GameManager.instance.submitScore();
		LoadScene("Leaderboard");
	}
	
	
	/// <summary>
	/// With a storyLevelArray of length 3, moving from index 2 to 3 hits the end branch; moving
	/// from index 0 to 1 loads storyLevelArray[1] plus "_Intro".
	/// </summary>
	public void nextStoryLevel(){
		GameManager.instance.currentStoryLevel++;
		if(GameManager.instance.currentStoryLevel>= GameManager.instance.storyLevelArray.Length){
			// A false result from checkSamurai sends the player to the unlock scene and unlocks
			// the samurai; otherwise the completion scene loads.
			if(!GameManager.instance.checkSamurai()){
				LoadScene("Samurai_Unlock");
				GameManager.instance.unlockSamurai();

				
			}
			else{
				LoadScene("StoryMode_Complete");
			}
			
		}
		
		else{
            string introLevelString = GameManager.instance.storyLevelArray[GameManager.instance.currentStoryLevel] + "_Intro";
            Debug.Log("INTRO STRING: " + introLevelString);
            LoadScene(introLevelString);
        }
	}


	/// <summary>
	/// Hands off to the story retry or the normal retry, depending on the current mode.
	/// </summary>
	public void playAgain(){
		if(GameManager.instance.isStoryMode){
			GameManager.instance.tryStoryAgain();
		}
		else{
			GameManager.instance.playAgain();
		}
	}
	 
	 
	
	 public void shareHomeTwitter(){
         Application.OpenURL(TWITTER_ADDRESS +
                             "?text=" + WWW.EscapeURL("Trying Out #SecuritySamurai Game. You Should Too! Download it on Google Play or the App Store") +
                             "&lang=" + WWW.EscapeURL(TWEET_LANGUAGE));
	 }
	 
	 
	 /// <summary>
	 /// Opens the Facebook feed dialog with link, name, description, picture and redirect fields,
	 /// each one escaped.
	 /// </summary>
	 public void shareHomeFacebook(){

         Application.OpenURL(FACEBOOK_URL + "?app_id=" + FACEBOOK_APP_ID +       
                             "&link=" + WWW.EscapeURL("https://www.samurai-studio.example/security-samurai/") +
                             "&name=" + WWW.EscapeURL("Security Samurai") +
                             "&description=" + WWW.EscapeURL("Trying Out #SecuritySamurai Game. You Should Too! Download it on Google Play or the App Store") +
                             "&picture=" + WWW.EscapeURL("https://game.samurai-studio.example/images/security_samurai.png") +
                             "&redirect_uri=" + WWW.EscapeURL("https://www.samurai-studio.example/security-samurai/"));
     }
	 
	 public void shareSamuraiTwitter(){
         Application.OpenURL(TWITTER_ADDRESS +
                             "?text=" + WWW.EscapeURL("My clearance status has been elevated to Samurai. Try to match my score. Download #SecuritySamurai Game on Google Play or the App Store.") +
                             "&lang=" + WWW.EscapeURL(TWEET_LANGUAGE));
	 }
	 
	 
	 public void shareSamuraiFacebook(){
		 Application.OpenURL(FACEBOOK_URL + "?app_id=" + FACEBOOK_APP_ID +
                             "&link=" + WWW.EscapeURL("https://www.samurai-studio.example/security-samurai/") +
                             "&name=" + WWW.EscapeURL("Security Samurai") +
                             "&description=" + WWW.EscapeURL("My clearance status has been elevated to Samurai. Try to match my score. Download #SecuritySamurai Game on Google Play or the App Store.") +
                             "&picture=" + WWW.EscapeURL("https://game.samurai-studio.example/images/samurai_avatar.png") +
                             "&redirect_uri=" + WWW.EscapeURL("https://www.samurai-studio.example/security-samurai/"));
     }
	 
	 /// <summary>
	 /// The score is read from player 1's session at the moment of the call, so a null session or
	 /// samurai throws here.
	 /// </summary>
	 public void shareScoreTwitter(){
		 Application.OpenURL(TWITTER_ADDRESS +
		                     "?text=" + WWW.EscapeURL("I just scored " + GameManager.instance.player1GameSession.samurai.score.ToString() + " points in #SecuritySamurai. Try to beat me! Download Security Samurai Game on Google Play or the App Store") +
		                     "&lang=" + WWW.EscapeURL(TWEET_LANGUAGE));
	 }
	 
	 
	 /// <summary>
	 /// Uses the same player 1 score as shareScoreTwitter, placed in the description field.
	 /// </summary>
	 public void shareScoreFacebook(){
		 Application.OpenURL(FACEBOOK_URL + "?app_id=" + FACEBOOK_APP_ID +       
		                     "&link=" + WWW.EscapeURL("https://www.samurai-studio.example/security-samurai/") +
		                     "&name=" + WWW.EscapeURL("Security Samurai") +	
		                     "&description=" + WWW.EscapeURL("I just earned " + GameManager.instance.player1GameSession.samurai.score.ToString() + " points in #SecuritySamurai. Try to beat me! Download Security Samurai Game on Google Play or the App Store") +
		                     "&picture=" + WWW.EscapeURL("https://game.samurai-studio.example/images/security_samurai.png") +
		                     "&redirect_uri=" + WWW.EscapeURL("https://www.samurai-studio.example/security-samurai/"));
	 }
	
	/// <summary>
	/// Builds the same feed-dialog query as shareScoreFacebook with an extra caption field; link,
	/// name, caption and redirect come from the arguments.
	/// </summary>
	void ShareToFacebook(string linkParameter, string nameParameter, string captionParameter, string descriptionParameter, string pictureParameter, string redirectParameter){
		Application.OpenURL(FACEBOOK_URL + "?app_id=" + FACEBOOK_APP_ID +
		                    "&link=" + WWW.EscapeURL(linkParameter) +
		                    "&name=" + WWW.EscapeURL(nameParameter) +
		                    "&caption=" + WWW.EscapeURL(captionParameter) + 
		                    "&description=" + WWW.EscapeURL("I just earned " + GameManager.instance.player1GameSession.samurai.score.ToString() + " points in #SecuritySamurai. Try to beat me! Download Security Samurai Game on Google Play or the App Store") +
		                    "&picture=" + WWW.EscapeURL("https://game.samurai-studio.example/images/security_samurai.png") +
		                    "&redirect_uri=" + WWW.EscapeURL(redirectParameter));
	}
}
