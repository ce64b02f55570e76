/*
 * Walks the menu flow: guest and Facebook login, the main menu, transitions, avatar and level
 * choice, the carousel, sharing, and the long-lived game manager. Buttons are pressed by calling
 * their handler methods directly. Scene changes are checked after the next StandIn.Frame, which is
 * where a queued level is applied and unkept root objects are killed. Links, quitting and
 * analytics hits are checked in the captured console text.
 */
using System.Collections.Generic;
using Facebook.Unity;
using Facebook.Unity.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// The fields are set before the object wakes, then one frame runs Start so the form is in its
    /// opening state.
    /// </summary>
    static LoginManagerScript Login()
    {
        var login = Make<LoginManagerScript>(l =>
        {
            l.facebookButton = Make<Button>();
            l.guestLoginButton = Make<Button>();
            l.guestNameInput = Make<InputField>();
            l.beginButton = Make<Button>();
            l.guestNameQueryLabel = Make<Text>();
        });
        StandIn.Frame();
        return login;
    }

    /// <summary>
    /// With analytics false no tracker is made, so no screen-hit lines are printed.
    /// </summary>
    static UIManager Menu(bool analytics = true) => Make<UIManager>(u => u.googleAnalytics = analytics ? Make<GoogleAnalyticsV3>() : null);

    [Fact]
    public void GuestSignInLoadsMainMenuWithTheTypedName()
    {
        var manager = Manager();
        // The value "old" lets the test see the guest path clear the token.
        manager.facebookToken = "old";
        var login = Login();
        // At first only the two sign-in buttons show, and the guest fields stay hidden.
        Assert.False(login.guestNameInput.gameObject.activeSelf || login.beginButton.gameObject.activeSelf || login.guestNameQueryLabel.gameObject.activeSelf);
        Assert.True(login.enabled);

        // Guest sign-in swaps the buttons for the name field, the begin button and the prompt.
        login.guestLoginPressed();
        Assert.True(login.guestNameInput.gameObject.activeSelf && login.beginButton.gameObject.activeSelf && login.guestNameQueryLabel.gameObject.activeSelf);
        Assert.False(login.facebookButton.gameObject.activeSelf || login.guestLoginButton.gameObject.activeSelf);
        login.guestNameInput.text = "Ann";
        login.beginButtonpressed();
        // The scene change is queued, and this frame applies it.
        StandIn.Frame();

        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal("Ann", manager.userId);
        // A guest keeps the typed name as userId and gets an empty token.
        Assert.Equal("", manager.facebookToken);
    }

    [Fact]
    public void EmptyGuestNameStaysOnLogin()
    {
        var manager = Manager();
        var login = Login();
        login.guestLoginPressed();
        // Begin with an empty name is expected to queue no load, so loadedLevelName keeps the
        // value "" set at reset.
        login.beginButtonpressed();
        StandIn.Frame();
        Assert.Equal("", Application.loadedLevelName);
        Assert.Equal("", manager.userId);
    }

    [Fact]
    public void FacebookSignInKeepsTokenAndGraphName()
    {
        var manager = Manager();
        // The account's name, not its id, becomes userId, and the account token is stored.
        FB.Account = new Dictionary<string, string> { { "id", "42" }, { "name", "Bea" } };
        FB.AccountToken = "token";
        Login().facebookLoginPressed();
        StandIn.Frame();
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal("Bea", manager.userId);
        Assert.Equal("token", manager.facebookToken);
    }

    [Fact]
    public void CancelledFacebookLoginChangesNothingAndEmptyIdIsFacebookUser()
    {
        var manager = Manager();
        var login = Login();
        // With no account set the login counts as cancelled, so nothing loads and userId stays
        // empty.
        login.facebookLoginPressed();
        StandIn.Frame();
        Assert.Equal("", Application.loadedLevelName);
        Assert.Equal("", manager.userId);

        // This account has an empty id and no name; userId becomes "Facebook User" at once,
        // without a frame.
        FB.Account = new Dictionary<string, string> { { "id", "" } };
        login.facebookLoginPressed();
        Assert.Equal("Facebook User", manager.userId);
    }

    [Fact]
    public void MainMenuStartsFreshSessionsAndLogsTheScreen()
    {
        var manager = Manager();
        var loading = Make<LoadScreen>();
        // A session with score 5 and story level 2 show that the mode setters start fresh.
        manager.player1GameSession = new GameSession { samurai = new Samurai { score = 5 } };
        manager.currentStoryLevel = 2;
        var menu = Menu();
        // Story mode sets the story level and the session score back to 0.
        menu.setStoryMode();
        Assert.True(manager.isStoryMode);
        Assert.Equal(0, manager.currentStoryLevel);
        Assert.Equal(0, manager.player1GameSession.samurai.score);

        manager.player1GameSession.samurai.score = 5;
        Assert.False(loading.gameObject.activeSelf);
        // The single-player choice shows the loading screen, logs the screen hit and queues the
        // avatar screen; afterwards both mode flags are false and both sessions are fresh.
        menu.setGameType(false);
        Assert.True(loading.gameObject.activeSelf);
        // Printed holds everything written to Console since the test began.
        Assert.Contains("screen hit: AvatarSelectSingle", Printed);
        StandIn.Frame();
        Assert.Equal("AvatarSelectSingle", Application.loadedLevelName);
        Assert.False(manager.isStoryMode || manager.isMultiplayer);
        Assert.Equal(0, manager.player1GameSession.samurai.score);
        Assert.Equal(0, manager.player2GameSession.samurai.score);
    }

    [Fact]
    public void TransitionsHideCanvasesThenLoadTheQueuedSceneOnce()
    {
        var manager = Manager();
        var menu = Menu();
        var enter = Make<EMTransition>(name: "EnterCanvas");
        var exit = Make<EMTransition>(name: "ExitCanvas");
        var transition = Make<TransitionScript>(t =>
        {
            t.enterCanvas = enter.gameObject;
            t.exitCanvas = exit.gameObject;
            t.uiManager = menu;
        });
        // Both canvases report the start and the end of their transitions to the transition
        // script.
        foreach (var canvas in new[] { enter, exit })
        {
            canvas.onTransitionStart.AddListener(transition.OnTransitionStart);
            canvas.onTransitionComplete.AddListener(transition.OnTransitionComplete);
        }
        StandIn.Frame();
        // After the enter transition plays and finishes, both canvases are expected to be hidden,
        // with no scene queued.
        enter.Play();
        StandIn.Run(1);
        Assert.False(enter.gameObject.activeSelf || exit.gameObject.activeSelf);
        Assert.Equal("", Application.loadedLevelName);

        // The choice shows the exit canvas and holds the load until its transition has run:
        // nothing loads on the next frame, and the multiplayer avatar screen loads within a
        // second.
        transition.setGameType(true);
        Assert.True(exit.gameObject.activeSelf);
        StandIn.Frame();
        Assert.Equal("", Application.loadedLevelName);
        StandIn.Run(1);
        Assert.Equal("AvatarSelectMulti1", Application.loadedLevelName);
        Assert.True(manager.isMultiplayer);
        // A second completion call must not log or load again, so exactly one screen hit is
        // printed.
        transition.OnTransitionComplete();
        StandIn.Frame();
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(Printed, "screen hit"));
    }

    [Fact]
    public void AvatarChoiceStoresTheAvatarAndPicksTheNextScreen()
    {
        var manager = Manager();
        var menu = Menu();
        // In multiplayer story mode, player one's choice leads to player two's screen, and player
        // two's choice leads to the multiplayer level select.
        manager.isMultiplayer = true;
        manager.isStoryMode = true;
        menu.selectPlayer1Avatar(3);
        StandIn.Frame();
        Assert.Equal("AvatarSelectMulti2", Application.loadedLevelName);
        menu.selectPlayer2Avatar(4);
        StandIn.Frame();
        Assert.Equal("LevelSelectMulti", Application.loadedLevelName);
        Assert.Equal(3, manager.player1GameSession.samurai.avatarId);
        Assert.Equal(4, manager.player2GameSession.samurai.avatarId);

        // A single player goes to the story intro in story mode and to the level select otherwise;
        // each choice overwrites player one's avatar.
        manager.isMultiplayer = false;
        menu.selectPlayer1Avatar(1);
        StandIn.Frame();
        Assert.Equal("GrannyOS_Intro", Application.loadedLevelName);
        manager.isStoryMode = false;
        menu.selectPlayer1Avatar(2);
        StandIn.Frame();
        Assert.Equal("LevelSelect", Application.loadedLevelName);
        Assert.Equal(2, manager.player1GameSession.samurai.avatarId);
    }

    [Fact]
    public void LevelChoiceKeepsAndLoadsTheLevel()
    {
        var manager = Manager();
        // The level name is stored on the manager and also loaded.
        Menu().setLevel("ATM");
        StandIn.Frame();
        Assert.Equal("ATM", manager.levelString);
        Assert.Equal("ATM", Application.loadedLevelName);
    }

    [Fact]
    public void CarouselPagesAndGlidesToTheCentredItem()
    {
        // Three items sit 400 apart inside the panel, at x 0, 400 and 800.
        var panel = new GameObject("Panel", typeof(RectTransform)).GetComponent<RectTransform>();
        var items = new Button[3];
        for (int i = 0; i < 3; i++)
        {
            items[i] = new GameObject("Item", typeof(RectTransform), typeof(Button)).GetComponent<Button>();
            items[i].transform.SetParent(panel);
            items[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(400 * i, 0);
        }
        // The arrow objects are never handed to the carousel, so it must reach them by their
        // names.
        var prev = new GameObject("PrevBtn");
        var next = new GameObject("NextBtn");
        var carousel = Make<UICarousel>(c =>
        {
            c.panel = panel;
            c.item = items;
            c.center = new GameObject("Center", typeof(RectTransform)).GetComponent<RectTransform>();
        });
        StandIn.Frame();
        StandIn.Frame();
        // At the first item only the next arrow shows.
        Assert.False(prev.activeSelf);
        Assert.True(next.activeSelf);

        // Two pages right centre item 2 at x 800, so the panel sits at −800 after one frame, and
        // only the centred item stays interactable.
        carousel.nextBtn();
        carousel.nextBtn();
        StandIn.Frame();
        Assert.Equal(-800, panel.anchoredPosition.x, 1);
        Assert.True(prev.activeSelf);
        Assert.False(next.activeSelf);
        Assert.True(items[2].interactable);
        Assert.False(items[0].interactable || items[1].interactable);

        carousel.startDrag();
        // A dragged position is left alone while the drag lasts: −250 holds for a second.
        panel.anchoredPosition = new Vector2(-250, 0);
        StandIn.Run(1);
        Assert.Equal(-250, panel.anchoredPosition.x, 1);
        // On release the panel glides to the nearest item: −250 is 150 from item 1 at −400 and 250
        // from item 0 at 0, so it ends at −400.
        carousel.endDrag();
        StandIn.Run(2);
        Assert.Equal(-400, panel.anchoredPosition.x, 1);
        // One page back from item 1 reaches item 0 at 0 and hides the prev arrow.
        carousel.prevBtn();
        StandIn.Frame();
        Assert.Equal(0, panel.anchoredPosition.x, 1);
        Assert.True(items[0].interactable);
        Assert.False(prev.activeSelf);
    }

    [Fact]
    public void SharingLinksQuitAndReload()
    {
        var manager = Manager();
        manager.player1GameSession = new GameSession { samurai = new Samurai { score = 12 } };
        // Leaderboard becomes the current scene, so the reload has a level to repeat.
        Application.LoadLevel("Leaderboard");
        StandIn.Frame();
        // The loading screen is made after the load, so that load's cleanup does not remove it.
        var loading = Make<LoadScreen>();
        // Without a tracker, the printed lines are only the link and quit lines, in call order.
        var menu = Menu(false);
        menu.shareHomeTwitter();
        menu.shareHomeFacebook();
        menu.shareSamuraiTwitter();
        menu.shareSamuraiFacebook();
        menu.shareScoreTwitter();
        menu.shareScoreFacebook();
        menu.LoadURL("https://example.org/help");
        menu.QuitGame();
        var lines = Printed.Split('\n');
        Assert.StartsWith("OpenURL: http://twitter.com/intent/tweet?text=Trying+Out+%23SecuritySamurai", lines[0]);
        Assert.StartsWith("OpenURL: http://www.facebook.com/dialog/feed?app_id=", lines[1]);
        Assert.Contains("&description=Trying+Out+%23SecuritySamurai", lines[1]);
        Assert.Contains("?text=My+clearance+status", lines[2]);
        Assert.Contains("&description=My+clearance+status", lines[3]);
        // The score share texts carry the session score of 12.
        Assert.Contains("?text=I+just+scored+12+points", lines[4]);
        Assert.Contains("&description=I+just+earned+12+points", lines[5]);
        Assert.StartsWith("OpenURL: https://example.org/help", lines[6]);
        Assert.StartsWith("Application.Quit", lines[7]);

        // Reload shows the loading screen and queues the current level; after the frame the menu,
        // an unkept root object, is gone.
        menu.ReloadGame();
        Assert.True(loading.gameObject.activeSelf);
        StandIn.Frame();
        Assert.Equal("Leaderboard", Application.loadedLevelName);
        Assert.True(menu == null);
    }

    [Fact]
    public void GameManagerIsOneAndSurvivesSceneLoads()
    {
        var manager = Manager();
        // A second GameManager, made after the first, is expected to be removed by the load,
        // leaving the first as the instance.
        var second = new GameObject("Second", typeof(GameManager));
        // The load kills root objects not marked kept, so the first manager surviving shows that
        // it is kept.
        Application.LoadLevel("MainMenu");
        StandIn.Frame();
        Assert.True(second == null);
        Assert.Same(manager, GameManager.instance);
        Assert.True(manager != null);
        // A new manager's player one multiplier is 1.
        Assert.Equal(1, manager.player1ScoreMultiplier);
        // The avatar and score setters write to the two sessions, and the score strings read the
        // scores back.
        manager.setPlayer1Avatar(2);
        manager.setPlayer2Avatar(5);
        manager.addSinglePlayerScore(4);
        manager.addSecondPlayerScore(7);
        Assert.Equal("4", manager.getSinglePlayerScoreString());
        Assert.Equal("7", manager.getSecondPlayerScoreString());
        Assert.Equal(5, manager.player2GameSession.samurai.avatarId);
    }

    [Fact]
    public void FacebookExampleMenus()
    {
        FB.AppId = "123";
        FB.DeepLink = "game://level/2";
        // Click runs a menu button by its label and returns the status shown.
        var appEvents = Make<AppEvents>();
        Assert.Equal("Logged FB.AppEvent", appEvents.Click("Log FB App Event"));
        Assert.Contains("FB.LogAppEvent: fb_mobile_achievement_unlocked", Printed);
        Assert.Contains("Clicked 'Log AppEvent' button", Printed);
        // The last logged line ends with the app id 123.
        Assert.EndsWith("analytics/123", LogView.Lines[LogView.Lines.Count - 1]);
        // The deep link set on FB comes back from its menu.
        Assert.Contains("game://level/2", Make<DeepLinks>().Click("Get Deep Link"));
    }
}
