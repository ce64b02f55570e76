// The start: plays the host's part. It builds what each scene would hold, sets what the inspector would set,
// clicks what a player clicks and runs frames; the game itself is src/'s scripts on the stand-ins.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Runs on a single thread: objects are built right after the frame that loads their scene, clicks
/// are public method calls, and each Next runs the frame that performs the load a click asked for.
/// </summary>
static class Program
{
    /// <summary>
    /// Set in PlayLevel; Prefab parents under it, so no prefab may be made before it exists.
    /// </summary>
    static GameObject prefabs;

    static void Main(string[] args)
    {
        // Nothing is loaded until Next runs a frame, so the first name printed is already Login.
        Application.LoadLevel("Login");
        Next();
        new GameObject("GameManager", typeof(GameManager));
        var login = Make<LoginManagerScript>("LoginManager", l =>
        {
            l.facebookButton = Make<Button>("FacebookButton");
            l.guestLoginButton = Make<Button>("GuestButton");
            l.guestNameInput = Make<InputField>("NameField");
            l.beginButton = Make<Button>("BeginButton");
            l.guestNameQueryLabel = Make<Text>("NameLabel");
        });
        StandIn.Frame();
        login.guestLoginPressed();
        // With no command-line argument the name stays empty, the case the check below reports.
        login.guestNameInput.text = args.Length > 0 ? args[0] : "";
        login.beginButtonpressed();
        Next();
        if (Application.loadedLevelName != "MainMenu")
        {
            Console.WriteLine("Still on the login screen: Begin does nothing without a name.");
            return;
        }
        // Menu is rebuilt after every Next, so each click reaches a manager made in the scene just
        // loaded.
        Menu().setGameType(false);
        Next();
        Menu().selectPlayer1Avatar(2);
        Next();
        Menu().setLevel("GrannyOS");
        Next();
        PlayLevel();
        // Entries run from index 0 up to the first missing score key, so a gap ends the list; a
        // missing name or avatar reads as "" and 0.
        for (int i = 0; PlayerPrefs.HasKey("HighScore" + i + "score"); i++)
            Console.WriteLine("#" + (i + 1) + " " + PlayerPrefs.GetString("HighScore" + i + "name") + " " +
                              PlayerPrefs.GetInt("HighScore" + i + "score") + " (avatar " + PlayerPrefs.GetInt("HighScore" + i + "avatar") + ")");
    }

    static void PlayLevel()
    {
        // The tag lets Camera.main find it; the disabled motion blur is skipped by Render, so of
        // the image effects only the CRT one gets OnRenderImage.
        var cam = Build("Main Camera", go =>
        {
            go.tag = "MainCamera";
            go.transform.position = new Vector3(0, 0, -10);
            go.AddComponent<Camera>();
            go.AddComponent<MotionBlur>().enabled = false;
            go.AddComponent<CRTEffect>().CRTShader = new Shader { name = "CRT" };
        }).GetComponent<Camera>();
        Make<StartCountdown>("Countdown", s =>
        {
            s.txt = Make<Text>("CountText");
            s.txt2 = Make<Text>("CountText2");
            s.panel = Build("CountdownPanel");
        });
        // The Text is added before the Timer, so it holds 10 by the time the Timer wakes on
        // activation.
        Build("Timer", go =>
        {
            go.AddComponent<Text>().text = "10";
            go.AddComponent<Timer>();
        });
        Make<ScoreManager>("Score", s => s.scoreText = Make<Text>("ScoreText"));
        Make<MusicBox>("Music", m => m.musicTitle = "GrannyOS");
        var ui = Make<UIManager>("UIManager");
        // Hidden until EndLevel shows it; its becoming active is what ends the frame loop below.
        var endPanel = Build("EndPanel");
        endPanel.SetActive(false);
        Make<EndLevel>("EndLevel", e => e.endPanel = endPanel);

        // An inactive holder keeps the prefabs asleep and out of GameObject.Find, so the loop only
        // finds spawned clones.
        prefabs = Build("Prefabs");
        prefabs.SetActive(false);
        var debris = Prefab("Debris", d =>
        {
            for (int i = 0; i < 3; i++) new GameObject("Piece", typeof(Rigidbody)).transform.SetParent(d.transform);
        });
        var label = Prefab("PointText", p => p.AddComponent<TextMesh>());
        var target = Prefab("Target", t => t.AddComponent<Target>());
        var resident = Prefab("Resident", r =>
        {
            r.AddComponent<Renderer>();
            var c = r.AddComponent<Resident>();
            c.derezzed = debris;
            c.pointText = label;
        });
        var powerUp = Prefab("PowerUp", p =>
        {
            var c = p.AddComponent<PowerUp>();
            c.derezzed = debris;
            c.powerUpText = label;
            c.powerUpEvent = PowerUpEvent.DoublePoints;
        });
        Spawner("TargetSpawner", target);
        Spawner("ResidentSpawner", resident);
        Spawner("PowerUpSpawner", powerUp);
        var spawners = Build("Spawners");
        // Both tagged spawners are built active by Make, then tagged, moved under the holder that
        // PowerUpEventManager receives, and switched off.
        foreach (var tag in new[] { "frenzy_spawner", "frozen_spawner" })
        {
            var s = Spawner(tag, target).gameObject;
            s.tag = tag;
            s.transform.SetParent(spawners.transform);
            s.SetActive(false);
        }
        Make<PowerUpEventManager>("PowerUpEvents", p => p.spawnerObject = spawners);

        // The swipe: the line touches a spawned object of each kind in turn, every half second.
        var line = new GameObject("Line");
        var sliced = new HashSet<GameObject>();
        var kinds = new[] { "Target(Clone)", "PowerUp(Clone)", "Target(Clone)", "Target(Clone)", "Resident(Clone)" };
        for (int frame = 1; !endPanel.activeSelf; frame++)
        {
            StandIn.Frame();
            cam.Render();
            // Every 30th frame looks up kinds[frame / 30 % 5]: frame 30 gives index 1, a power-up,
            // and frame 150 gives index 0, a target; a kind with no live clone gives null.
            var hit = frame % 30 == 0 ? GameObject.Find(kinds[frame / 30 % kinds.Length]) : null;
            // Add returns false for a clone already sliced, so one that lives through a later turn
            // is not hit twice.
            if (hit != null && sliced.Add(hit))
            {
                Console.WriteLine("Sliced " + hit.name);
                hit.SendMessage("OnCollisionEnter", new Collision
                {
                    gameObject = line,
                    contacts = new[] { new ContactPoint { point = hit.transform.position + Vector3.up } },
                });
            }
        }
        Console.WriteLine("Time is up: score " + GameManager.instance.getSinglePlayerScoreString());
        ui.submitScore();
        Next();
    }

    static void Next()
    {
        StandIn.Frame();
        Console.WriteLine("== Scene " + Application.loadedLevelName);
    }

    // A menu scene's UIManager with its analytics object and loading panel; the button clicks load the next scene.
    static UIManager Menu()
    {
        Make<LoadScreen>("LoadingPanel");
        var ui = Make<UIManager>("UIManager", u => u.googleAnalytics = Make<GoogleAnalyticsV3>("GoogleAnalytics"));
        StandIn.Frame();
        return ui;
    }

    static TargetSpawner Spawner(string name, GameObject prefab) => Make<TargetSpawner>(name, s =>
    {
        // The prefab goes into a non-public field by reflection; if that field is renamed,
        // GetField returns null and this line throws.
        typeof(TargetSpawner).GetField("target", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(s, prefab);
        s.gameObject.layer = 11;
        s.volleyCount = 1;
        s.volleyStartRange = new Vector2(0.5f, 1);
        s.volleyDuration = new Vector2(6, 8);
        s.volleyRepeatRate = 1;
        s.startXPosRange = new Vector2(-3, 3);
        s.startZPosRange = new Vector2(0, 5);
        s.velocityYRange = new Vector2(2, 5);
    });

    // A prefab: kept under an inactive holder, so only its copies run.
    static GameObject Prefab(string name, Action<GameObject> fill)
    {
        // Collider and Rigidbody wake nothing; parenting before fill puts the components fill adds
        // under the inactive holder, so they never wake.
        var go = new GameObject(name, typeof(Collider), typeof(Rigidbody));
        go.transform.SetParent(prefabs.transform);
        fill(go);
        return go;
    }

    // An object built while inactive, so its components wake with the fields already set.
    static GameObject Build(string name, Action<GameObject> fill = null)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        fill?.Invoke(go);
        go.SetActive(true);
        return go;
    }

    static T Make<T>(string name, Action<T> set = null) where T : Component
    {
        // Read after Build has reactivated the object, so Awake and OnEnable have already seen the
        // values set assigned.
        T component = null;
        Build(name, go =>
        {
            component = go.AddComponent<T>();
            set?.Invoke(component);
        });
        return component;
    }
}
