/*
 * Keeps one persistent game-state object across scene loads that holds both player sessions, story
 * progress, the login identity and background music, and sends scores to the local and remote
 * leaderboards. The instance property and Awake keep a single copy: the first object found or
 * awoken becomes the shared instance, and later duplicates destroy themselves. The score methods
 * create a player's session on first use, so callers can add or read scores before any avatar is
 * chosen. submitScore sends the score to the server, then writes it into ten local high-score
 * slots in PlayerPrefs. In story mode a positive story total replaces the single-player score.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using System.Net.Security;
using Facebook;
using Facebook.MiniJSON;
using Facebook.Unity;
using SimpleJSON;

public class GameManager : MonoBehaviour {

	private const string PRODUCTION_URL = "https://highscores.example/api/high_scores";

 	/// <summary>
 	/// Compared as a whole string with the hex public key of the server certificate in
 	/// PinPublicKey; any difference, letter case included, rejects the connection.
 	/// </summary>
 	private const string PUB_KEY = "3082010A0282010100BE053C9D4282B2ADBB73DEB6D7413D96C6384CBD95DF52DC9CF1FB9F761C82FD8231A97FBF9D5A062848772015801B598FE7DF92D4A3AC13FC8E544198EFD9A5F9ECD52C5A8A1E77FF57CF00C8CEF0EF12BAE620DC09C18540F84529D8AC2F444E47E015EA626F6D3F17EB09A17A5184F0C78FC86992147961275BB735268C45828788A5790DF6058E05E49A0C57DF4813B811B5597824514BD37AF34028ED2C2AF0827FD77443FF688D6B5E4BA57EBB45DB5AA9F953661CC300ECF563575D5C57332B8A486E7194A5E76CF98F01C29CF3D34A8CDE642ED766887A128AF75EF0827ACAC10AF3090B21D62E0C1299D468A319CAC00445AFF31AA74847E191230D0203010001";
	private static GameManager _instance;
	public string levelString;
	public string facebookToken;
	public string userId;
	public GameSession player1GameSession;
	public GameSession player2GameSession;
	public bool isMultiplayer; 
	public bool isStoryMode;
	public bool samuraiUnlocked;
	public int player1ScoreMultiplier;
	public string[] storyLevelArray;
	public int currentStoryLevel;
	public int totalStoryScore;
	private string audioString;
	private AudioSource backgroundMusicBox;

	//singleton accessor
	public static GameManager instance
	{
		get{
			//if instance is null, look up the GameManager in the scene and mark it 'DontDestroyOnLoad'
			if(_instance == null)
			{
				// Requires a GameManager in the loaded scene; the object found is kept alive
				// across later scene loads.
				_instance = FindObjectOfType<GameManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			
			//Return instance GameManager, if instance is not null
			return _instance;
		}
	}

	void Awake () {
		if (_instance == null) {
			_instance = this;
			// currentStoryLevel indexes this order, and tryStoryAgain switches over the same four
			// scene names, so both must change together.
			_instance.storyLevelArray = new string[] { "GrannyOS", "Circuitboard", "ATM", "Defcon" };
			//set audio to empty, for not null checks later
			_instance.audioString = string.Empty;
			DontDestroyOnLoad(this);
		} else if (this != _instance) {
			// A second GameManager arriving with a new scene is removed, so the first keeps its
			// state.
			Destroy(gameObject);
		}
	}

	// Use this for initialization
	void Start () {
		//disable profiler warnings. This affects performance, and should be disabled before shipping to consumers
		Profiler.maxNumberOfSamplesPerFrame = -1;
		// Until Start runs the multiplier is the int default 0, and addSinglePlayerScore would add
		// nothing; with 1, adding 5 points adds 5.
		player1ScoreMultiplier = 1;
		isMultiplayer = false;
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void startAudio(string audioClip) {
		// A clip name equal to the current one leaves the track playing without a restart;
		// audioString starts empty, so the first non-empty name starts music.
		if (_instance.audioString == null || audioClip != _instance.audioString) {
			_instance.audioString = audioClip;
			if (backgroundMusicBox == null) {
				// The AudioSource is added once to the shared object and reused; later calls stop
				// it before swapping the clip.
				backgroundMusicBox= _instance.gameObject.AddComponent<AudioSource>();
			} else {
				backgroundMusicBox.Stop();
			}
			// Resources.Load returns null when no resource has that path, so the clip becomes
			// null.
			backgroundMusicBox.clip = Resources.Load(audioClip) as AudioClip;
			backgroundMusicBox.loop = true;
			backgroundMusicBox.Play();
		} else {
			//ongoing audio doesn't need to be restarted
		}

	}
	
	public void setFacebookInfo (string newFacebookToken, string facebookId) {
		if (newFacebookToken.Length > 0) {
			// submitRemoteScore sends this token as auth_token.
			_instance.facebookToken = newFacebookToken;
		} else {
			_instance.facebookToken = string.Empty;
		}

		if (facebookId.Length > 0) {
			// The name request is asynchronous: userId keeps its old value until
			// FacebookNameCallBack runs. facebookId only decides whether to ask and is not stored.
			FB.API("me?fields=name", HttpMethod.GET, FacebookNameCallBack);
		} else {
			_instance.userId = "Facebook User";
		}
	}
	
	//callback for nameback callback
	private void FacebookNameCallBack(IGraphResult result) {

		// If the raw result is not a JSON object, dict is null and userId stays unchanged.
		IDictionary dict = Json.Deserialize( result.RawResult ) as IDictionary;

		if (dict != null && dict["name"] != null) {
			_instance.userId = dict["name"].ToString();
		}
	}

	public void setGuestInfo() {
		// Guest play sends an empty auth_token on remote submission; userId is left as it was.
		facebookToken = string.Empty;
	}

	//player 1 chose a character
	public void setPlayer1Avatar(int newAvatarId) {
		if (player1GameSession == null) {
			player1GameSession = new GameSession();
			player1GameSession.samurai = new Samurai ();
		}
		instance.player1GameSession.samurai.avatarId = newAvatarId;
	}

	//player 2 chose a character
	public void setPlayer2Avatar(int newAvatarId) {
		if (instance.player2GameSession == null) {
			instance.player2GameSession= new GameSession(); 
			instance.player2GameSession.samurai = new Samurai();
		}
		instance.player2GameSession.samurai.avatarId = newAvatarId;
	}

	public string getSinglePlayerScoreString() {
		if (instance.player1GameSession == null) {
			instance.player1GameSession = new GameSession();
			instance.player1GameSession.samurai = new Samurai ();
		}
		// Creating the session here makes a fresh score read as "0" instead of failing.
		return instance.player1GameSession.samurai.score.ToString ();
	}

	public void addSinglePlayerScore(int pointsToAdd) {
		if (instance.player1GameSession == null) {
			instance.player1GameSession = new GameSession();
			instance.player1GameSession.samurai = new Samurai();
		}
		// With a multiplier of 2, adding 10 points adds 20.
		instance.player1GameSession.samurai.score += (pointsToAdd * instance.player1ScoreMultiplier);
	}

	public void addSecondPlayerScore(int pointsToAdd) {
		if (instance.player2GameSession == null) {
			instance.player2GameSession = new GameSession();
			instance.player2GameSession.samurai = new Samurai();
		}
		// The second player's points are added unmultiplied.
		instance.player2GameSession.samurai.score += pointsToAdd;
	}

	public string getSecondPlayerScoreString() {
		if (instance.player2GameSession == null) {
			instance.player2GameSession = new GameSession();
			instance.player2GameSession.samurai = new Samurai();
			instance.player2GameSession.samurai.score = 0;
		}
		return instance.player2GameSession.samurai.score.ToString ();
	}

	//checks to see if the current score belongs in the local high scores
	public bool checkLocalHighScore() {
		List<LeaderEntry> newLeaders = new List<LeaderEntry> ();

		// Requires player1GameSession to exist; this method does not create it.
		int newScore = player1GameSession.samurai.score;

		if (_instance.totalStoryScore > 0 && isStoryMode) {
			newScore = _instance.totalStoryScore;
		}

		// rank is the slot the new score takes; -1 means no slot has been found yet.
		int rank = -1;
		
		// Slots use keys such as HighScore0score, HighScore0name and HighScore0avatar. Reading
		// stops at the first missing slot, so stored slots are kept contiguous from 0.
		for (int i = 0; i < 10; i++) {
			if (!PlayerPrefs.HasKey("HighScore" + i + "score")) {
				break;
			} else {
				LeaderEntry nextLeader = new LeaderEntry ();
				nextLeader.score = PlayerPrefs.GetInt("HighScore" + i + "score");
				nextLeader.playerName = PlayerPrefs.GetString("HighScore" + i + "name");
				nextLeader.avatarIndex = PlayerPrefs.GetInt("HighScore" + i + "avatar");
				newLeaders.Add (nextLeader);

				// Strictly greater, so a tie ranks below the stored entry. With stored 500, 400,
				// 300 and a new 400, rank becomes 2.
				if (rank < 0 && newScore > nextLeader.score) {
					rank = i;
				}
			}
		}

		// No stored score was beaten: the score is appended when fewer than ten exist; otherwise
		// nothing changes and false is returned.
		if (rank < 0) {
			Debug.Log ("Less than 0");
			if (newLeaders.Count < 10) {
				Debug.Log ("Less than 10 entries");
				rank = newLeaders.Count;
			} else {
				return false;
			}
		}

		LeaderEntry newLeader = new LeaderEntry();
		newLeader.score = newScore;
		newLeader.avatarIndex = instance.player1GameSession.samurai.avatarId;

		if (_instance.userId.Length > 0) {
			newLeader.playerName = userId;
		} else {
			// Used when userId is empty.
			newLeader.playerName = "Security Samurai";
		}

		//let's place our own high score
		newLeaders.Insert(rank, newLeader);

		//remove the 11th one if we beat a high score
		while (newLeaders.Count > 10) {
			// Only one entry was inserted, so at most one is removed.
			newLeaders.RemoveAt(newLeaders.Count - 1);
		}

		// Rewrites each slot from 0, so entries below the insertion move down one key index.
		for (int i = 0; i < newLeaders.Count; i++) {
			PlayerPrefs.SetInt("HighScore" + i + "score", newLeaders[i].score);
			PlayerPrefs.SetString("HighScore" + i + "name", newLeaders[i].playerName);
			PlayerPrefs.SetInt("HighScore" + i + "avatar", newLeaders[i].avatarIndex);
		}

		return true;
	}

	public void playAgain() {
		// Requires a player 1 session and a levelString naming a loadable scene.
		_instance.player1GameSession.samurai.score = 0;
		if (_instance.player2GameSession != null) {
			_instance.player2GameSession.samurai.score = 0;
		}
		Application.LoadLevel (_instance.levelString);
	}

	public void tryStoryAgain() {
		_instance.player1GameSession.samurai.score = 0;
		// A value outside 0–3 resets the score but loads no scene.
		switch (_instance.currentStoryLevel) {
		case 0:
			Application.LoadLevel("GrannyOS");
			break;
		case 1:
			Application.LoadLevel("Circuitboard");
			break;
		case 2:
			Application.LoadLevel("ATM");
			break;
		case 3:
			Application.LoadLevel("Defcon");
			break;
		}
	}

	public bool checkSamurai() {
		if (PlayerPrefs.HasKey ("SamuraiUnlocked")) {
			// Unlocked only when 1 is stored; lockSamurai writes 0 rather than deleting the key.
			return (PlayerPrefs.GetInt ("SamuraiUnlocked") == 1);
		} else {
			return false;
		}
	}

	public void unlockSamurai() {
		PlayerPrefs.SetInt ("SamuraiUnlocked", 1);
	}

	public void lockSamurai() {
		Debug.Log ("LOCKING SAMURAI");
		PlayerPrefs.SetInt("SamuraiUnlocked", 0);
	}

	public void submitScore() {
		// A remote failure is caught and logged inside submitRemoteScore, so the local check still
		// runs.
		submitRemoteScore ();
		checkLocalHighScore ();
	}

	public void submitRemoteScore() {

		Debug.Log ("THIS IS BEING CALLED");

		// Also creates the player 1 session if it is missing.
		string scoreToSubmit = getSinglePlayerScoreString();
		if (_instance.totalStoryScore > 0 && _instance.isStoryMode) {
			scoreToSubmit = _instance.totalStoryScore.ToString();
		}

		// All three values are sent as JSON strings, for example
		// {"score":"120","auth_token":"abc","avatar_id":"3"}.
		string data = "{\"score\":\"" + scoreToSubmit + "\",\"auth_token\":\"" + _instance.facebookToken
			+ "\",\"avatar_id\":\"" + _instance.player1GameSession.samurai.avatarId + "\"}";

		try
		{
			//The following code is needed to generate md5 and iv value for AES encryption
			MD5 md5 = MD5.Create();
			// A 16-byte MD5 digest gives a 128-bit AES key; the IV is derived the same way.
			byte[] key = md5.ComputeHash(ASCIIEncoding.UTF8.GetBytes("AES_KEY_PLACEHOLDER"));
			byte[] iv = md5.ComputeHash(ASCIIEncoding.UTF8.GetBytes("AES_KEY_PLACEHOLDER"));

			//These lines encrypt the data into an AES formatted string
			using (RijndaelManaged aesAlg = new RijndaelManaged())
			{
				aesAlg.Key = key;
				aesAlg.IV = iv;
				aesAlg.Padding = PaddingMode.None;
				byte[] encrypted = EncryptStringToBytes(data, aesAlg.Key, aesAlg.IV);

				// The ciphertext is Base64-encoded into the data field; Base64 is pure ASCII, so
				// the ASCII encoding below loses nothing.
				string encryptedMessage = "{\"data\":\"" + Convert.ToBase64String(encrypted) + "\"}";

				//creates the message converting the string to a byte string
				ASCIIEncoding encoding = new ASCIIEncoding();
				byte[] PostData = encoding.GetBytes(encryptedMessage);

				//checks PBK and then creates Web request
				ServicePointManager.ServerCertificateValidationCallback = PinPublicKey;
			
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(PRODUCTION_URL);
				request.Accept = "application/vnd.miletix.v1";
				request.Method = "POST";
				request.ContentType = "application/json; charset=utf-8";
				request.ContentLength = PostData.Length;
			
				// The body must be written and the stream closed before GetResponse sends the
				// request.
				Stream writeStream = request.GetRequestStream();
				writeStream.Write(PostData, 0, PostData.Length);
				writeStream.Close();

				// GetResponse throws WebException on error status codes, so the Leaderboard scene
				// loads only after a success response.
				using ( HttpWebResponse response = (HttpWebResponse)request.GetResponse() ) 
				{
					Stream readStream = response.GetResponseStream();
					Encoding myencoding = Encoding.GetEncoding("utf-8");
					StreamReader reader = new StreamReader(readStream, myencoding);
					string responseMessage = reader.ReadToEnd();
					
					Debug.Log("SUBMIT SCORE RESPONSE: " + responseMessage);
					
					response.Close();
					reader.Close();
					
					Application.LoadLevel("Leaderboard");
				}
			}
		}
		catch (Exception e)
		{
			// Encryption, network and certificate failures all end here; callers get no result
			// back.
			Debug.Log("Error: " + e.Message);
		}
	}
	
	public static bool PinPublicKey(System.Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) {
		// A missing certificate rejects the connection.
		if (null == certificate)
			return false;
		
		string keyString = certificate.GetPublicKeyString ();
		
		if (keyString == PUB_KEY) {
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Waits for the WWW request to finish, then logs the body and any error.
	/// </summary>
	private IEnumerator WaitForRequest(WWW www)
	{
		yield return www;
		
		Debug.Log ("WWW Text: " + www.text);
		JSONNode responseDictionary = JSON.Parse (www.text);
		
		// check for errors
		if (www.error == null) {
			Debug.Log ("Success!");
			Debug.Log("WWW Ok!: " + www.text);
		} else {
			Debug.Log("WWW ERROR!: " + www.text);
			Debug.Log ("WWW Error: " + www.error);
		}    
	}

	/// <summary>
	/// Uses its own RijndaelManaged with the given key and IV and that class's default mode and
	/// padding; the text is written as UTF-8. Empty or null input throws ArgumentNullException.
	/// </summary>
	static byte[] EncryptStringToBytes(string plainText, byte[] Key, byte[] IV)
	{
		// Check arguments.
		if (plainText == null || plainText.Length <= 0)
			throw new ArgumentNullException("plainText");
		if (Key == null || Key.Length <= 0)
			throw new ArgumentNullException("Key");
		if (IV == null || IV.Length <= 0)
			throw new ArgumentNullException("IV");
		byte[] encrypted;

		// Create a RijndaelManaged object
		// with the specified key and IV.
		using (RijndaelManaged rijAlg = new RijndaelManaged())
		{
			rijAlg.Key = Key;
			rijAlg.IV = IV;

			// Create an encryptor to perform the stream transform.
			ICryptoTransform encryptor = rijAlg.CreateEncryptor(rijAlg.Key, rijAlg.IV);

			// Create the streams used for encryption.
			using (MemoryStream msEncrypt = new MemoryStream())
			{
				using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
				{
					using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
					{

						//Write all data to the stream.
						swEncrypt.Write(plainText);
					}
					// Read after the StreamWriter is disposed, which closes the CryptoStream and
					// flushes the final padded block into msEncrypt; reading earlier would miss
					// that block.
					encrypted = msEncrypt.ToArray();
				}
			}
		}


		// Return the encrypted bytes from the memory stream.
		return encrypted;
	}

}
