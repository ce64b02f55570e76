/*
 * Tests score handling end to end: local top-ten ranking stored in PlayerPrefs, the failed remote
 * upload, public-key pinning, replay and story progression. Helpers seed a player and a high-score
 * table under the same PlayerPrefs keys the game reads, then each test drives GameManager or
 * UIManager and checks the resulting rows or the loaded level.
 */
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using Xunit;

public class ScoreTests : GameTest
{
    /// <summary>
    /// Builds the manager with avatar 2, so rows written for this player end in 2 while seeded rows
    /// end in 0.
    /// </summary>
    static GameManager Player(int score, string name = "Ann")
    {
        var manager = Manager();
        manager.userId = name;
        manager.setPlayer1Avatar(2);
        manager.addSinglePlayerScore(score);
        return manager;
    }

    /// <summary>
    /// Seeds rows 0 upward with names P0, P1 and so on, and no avatar key.
    /// </summary>
    static void Table(params int[] scores)
    {
        for (int i = 0; i < scores.Length; i++)
        {
            PlayerPrefs.SetInt("HighScore" + i + "score", scores[i]);
            PlayerPrefs.SetString("HighScore" + i + "name", "P" + i);
        }
    }

    /// <summary>
    /// Formats a row as "name score avatar"; an absent avatar key reads as 0.
    /// </summary>
    static string Row(int i) => PlayerPrefs.GetString("HighScore" + i + "name") + " " + PlayerPrefs.GetInt("HighScore" + i + "score") + " " + PlayerPrefs.GetInt("HighScore" + i + "avatar");

    [Fact]
    public void SubmitScoreRanksItLocallyAndShowsTheLeaderboard()
    {
        Player(15);
        Table(20, 10);
        Make<UIManager>().submitScore();
        StandIn.Frame();
        Assert.Contains("Error: ", Printed);
        // A score of 15 lands between 20 and 10, shifting P1 down to row 2.
        Assert.Equal(new[] { "P0 20 0", "Ann 15 2", "P1 10 0" }, new[] { Row(0), Row(1), Row(2) });
        Assert.Equal("Leaderboard", Application.loadedLevelName);
    }

    [Fact]
    public void TopTenRules()
    {
        var manager = Player(5, "");
        Table(50, 45, 40, 35, 30, 25, 20, 15, 10, 6);
        // A score of 5 does not beat the lowest entry of 6, so the table is unchanged.
        Assert.False(manager.checkLocalHighScore());
        Assert.Equal("P9 6 0", Row(9));

        // Scores accumulate: 5 plus 3 gives 8, which replaces P9 at row 9 without adding an
        // eleventh row.
        manager.addSinglePlayerScore(3);
        Assert.True(manager.checkLocalHighScore());
        // An empty userId is stored under the name "Security Samurai".
        Assert.Equal("Security Samurai 8 2", Row(9));
        Assert.False(PlayerPrefs.HasKey("HighScore10score"));

        // In story mode the total story score of 47 is ranked, below 50 and above 45, and pushes 8
        // off the bottom.
        manager.isStoryMode = true;
        manager.totalStoryScore = 47;
        Assert.True(manager.checkLocalHighScore());
        Assert.Equal("Security Samurai 47 2", Row(1));
        Assert.Equal("P8 10 0", Row(9));
    }

    [Fact]
    public void RemoteUploadFailsHereAndChangesNothing()
    {
        var manager = Player(9);
        manager.facebookToken = "token";
        manager.submitRemoteScore();
        StandIn.Frame();
        Assert.Contains("Error: ", Printed);
        // An empty level name shows that no scene was loaded after the failed upload.
        Assert.Equal("", Application.loadedLevelName);
        Assert.False(PlayerPrefs.HasKey("HighScore0score"));
        Assert.Equal("9", manager.getSinglePlayerScoreString());
    }

    [Fact]
    public void PinAcceptsOnlyThePinnedKey()
    {
        using var issuerKey = RSA.Create(2048);
        var name = new X500DistinguishedName("CN=scores");
        // Reads the private PUB_KEY field by reflection so the certificate carries exactly the
        // pinned key bytes.
        var pinned = new PublicKey(new Oid("1.2.840.113549.1.1.1"), new AsnEncodedData(new byte[] { 5, 0 }), new AsnEncodedData(Convert.FromHexString((string)typeof(GameManager).GetField("PUB_KEY", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))));
        var signer = X509SignatureGenerator.CreateForRSA(issuerKey, RSASignaturePadding.Pkcs1);
        var now = DateTimeOffset.UtcNow;
        // Signed by an unrelated issuer key, so acceptance shows the check compares the key itself
        // rather than the signer.
        var withPin = new CertificateRequest(name, pinned, HashAlgorithmName.SHA256).Create(name, signer, now, now.AddDays(1), new byte[] { 1 });
        var other = new CertificateRequest(name, issuerKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1).CreateSelfSigned(now, now.AddDays(1));

        Assert.True(GameManager.PinPublicKey(null, withPin, null, System.Net.Security.SslPolicyErrors.None));
        Assert.False(GameManager.PinPublicKey(null, other, null, System.Net.Security.SslPolicyErrors.None));
        // A missing certificate is rejected.
        Assert.False(GameManager.PinPublicKey(null, null, null, System.Net.Security.SslPolicyErrors.None));
    }

    [Fact]
    public void PlayAgainReloadsTheLevelOrTheStoryLevel()
    {
        var manager = Player(9);
        manager.addSecondPlayerScore(4);
        manager.levelString = "ATM";
        var menu = Make<UIManager>();
        menu.playAgain();
        StandIn.Frame();
        Assert.Equal("ATM", Application.loadedLevelName);
        Assert.Equal("0", manager.getSinglePlayerScoreString());
        Assert.Equal("0", manager.getSecondPlayerScoreString());

        // In story mode, replay loads the level for currentStoryLevel 3, which is Defcon, instead
        // of levelString.
        manager.isStoryMode = true;
        manager.currentStoryLevel = 3;
        manager.addSinglePlayerScore(5);
        menu.playAgain();
        StandIn.Frame();
        Assert.Equal("Defcon", Application.loadedLevelName);
        Assert.Equal("0", manager.getSinglePlayerScoreString());
    }

    [Fact]
    public void StoryGoesThroughItsLevelsThenUnlocksTheSamuraiOnce()
    {
        var manager = Manager();
        var menu = Make<UIManager>();
        menu.setStoryMode();
        manager.lockSamurai();
        foreach (var next in new[] { "Circuitboard_Intro", "ATM_Intro", "Defcon_Intro", "Samurai_Unlock" })
        {
            menu.nextStoryLevel();
            StandIn.Frame();
            Assert.Equal(next, Application.loadedLevelName);
        }
        Assert.True(manager.checkSamurai());

        // The Samurai is already unlocked, so finishing the story again goes to the completion
        // scene instead of Samurai_Unlock.
        menu.setStoryMode();
        manager.currentStoryLevel = 3;
        menu.nextStoryLevel();
        StandIn.Frame();
        Assert.Equal("StoryMode_Complete", Application.loadedLevelName);
        manager.lockSamurai();
        Assert.False(manager.checkSamurai());
    }
}
