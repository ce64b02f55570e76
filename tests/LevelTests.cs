/*
 * Drives the in-level scripts through the hand-run frame loop and checks what they leave behind:
 * texts, active flags, Time settings, event counts and clones found by their "(Clone)" names. Each
 * test builds objects with the shared helpers, lets them start with a frame, then advances time
 * with StandIn.Frame or StandIn.Run and asserts between runs. Setup numbers are chosen so results
 * come out exact, such as ranges whose two ends are equal and a prefab mass of 2 that halves
 * impulses.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class LevelTests : GameTest
{
    [Fact]
    public void CountdownRunsInRealTimeThenStartsTheGame()
    {
        var countdown = Make<StartCountdown>(s =>
        {
            s.txt = Make<Text>();
            s.txt2 = Make<Text>();
            s.panel = new GameObject("Panel");
        });
        foreach (var shown in new[] { "3", "2", "1", "GO!" })
        {
            // Run measures Time.real, which grows by the raw frame length even while timeScale is
            // 0, so the countdown still advances; the checks fall at 0.5, 1.5, 2.5 and 3.5 s, and
            // the cleared state is checked at 4.5 s.
            StandIn.Run(shown == "3" ? 0.5f : 1);
            Assert.Equal(shown, countdown.txt.text);
            Assert.Equal(shown, countdown.txt2.text);
            Assert.Equal(0, Time.timeScale);
            Assert.True(countdown.panel.activeSelf);
        }
        StandIn.Run(1);
        Assert.Equal("", countdown.txt.text + countdown.txt2.text);
        Assert.False(countdown.panel.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TimerCountsDownAndEndsTheLevel()
    {
        var endPanel = new GameObject("EndPanel");
        endPanel.SetActive(false);
        Make<EndLevel>(e => e.endPanel = endPanel);
        // Timer is added while the object is still inactive, so it wakes with the text already
        // reading 2.
        var text = Make<Text>(t => { t.text = "2"; t.gameObject.AddComponent<Timer>(); });
        // At 1.5 s the text is expected to read 1 with the panel hidden; by 2.5 s it reads 0 and
        // the end panel is shown.
        StandIn.Run(1.5f);
        Assert.Equal("1", text.text);
        Assert.False(endPanel.activeSelf);
        StandIn.Run(1);
        Assert.Equal("0", text.text);
        Assert.True(endPanel.activeSelf);
        Assert.False(EndLevel.isOver);
    }

    /// <summary>
    /// Collapses every range except the start x to a single value, so the thrown target's rotation,
    /// velocity and spin are exact.
    /// </summary>
    static TargetSpawner Spawner(GameObject prefab, float repeatRate, bool forever = false) => Make<TargetSpawner>(s =>
    {
        // The prefab field is private, so it is set by reflection; if that field is renamed,
        // GetField returns null and SetValue throws NullReferenceException.
        typeof(TargetSpawner).GetField("target", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(s, prefab);
        // Layer 11 is set on the spawner, and the clone's grandchild is expected to carry it, so
        // the layer must reach the whole hierarchy.
        s.gameObject.layer = 11;
        s.volleyCount = 2;
        s.volleyStartRange = new Vector2(1, 1);
        s.volleyDuration = new Vector2(3, 3);
        s.volleyRepeatRate = repeatRate;
        s.forceRepeatForever = forever;
        s.startXPosRange = new Vector2(2, 4);
        s.startRotateY = new Vector2(90, 90);
        s.impulseYRange = new Vector2(4, 4);
        s.velocityXRange = new Vector2(1, 1);
        s.torqueUpRange = new Vector2(3, 3);
    }, "Spawner");

    static GameObject TargetPrefab()
    {
        // Mass 2 makes the derived values exact: the upward impulse 4 gives velocity y 2, and
        // torque 3 gives angular y 1.5. Gravity is off, so velocity y stays at 2.
        var prefab = Prefab("Target", typeof(Rigidbody));
        prefab.GetComponent<Rigidbody>().mass = 2;
        prefab.GetComponent<Rigidbody>().useGravity = false;
        // A child and a grandchild let the layer check reach two levels down.
        var child = new GameObject("Child");
        child.transform.SetParent(prefab.transform);
        new GameObject("Grandchild").transform.SetParent(child.transform);
        return prefab;
    }

    [Fact]
    public void SpawnerThrowsVolleysInsideTheRanges()
    {
        Spawner(TargetPrefab(), 1);
        // With volleyStartRange fixed at 1, a clone is expected to exist by 1.1 s.
        StandIn.Run(1.1f);
        var spawned = GameObject.Find("Target(Clone)");
        var body = spawned.GetComponent<Rigidbody>();
        Assert.Equal(11, spawned.transform.GetChild(0).GetChild(0).gameObject.layer);
        // Start x lies between 2 and 4; the extra 0.2 covers drift at velocity x 1 since the
        // throw.
        Assert.InRange(spawned.transform.position.x, 2, 4.2f);
        // A 90° turn about y sends the right axis to (0, 0, −1).
        Assert.Equal(-1, (spawned.transform.rotation * Vector3.right).z, 3);
        Assert.Equal(1, body.velocity.x, 3);
        Assert.Equal(2, body.velocity.y, 3);
        Assert.Equal(1.5f, body.angularVelocity.y, 3);
        StandIn.Run(5);
        // At 6.1 s the test expects three volleys of two, fewer than the six that one volley a
        // second would give without forceRepeatForever.
        Assert.Equal(6, Clones());
    }

    /// <summary>
    /// GameObject.Find gives one match, so each found clone is renamed "Counted" and the next Find
    /// reaches another one; after a call, no object keeps the clone name.
    /// </summary>
    static int Clones()
    {
        int count = 0;
        while (GameObject.Find("Target(Clone)") is GameObject clone) { clone.name = "Counted"; count++; }
        return count;
    }

    [Fact]
    public void SpawnerRepeatRules()
    {
        var prefab = TargetPrefab();
        Spawner(prefab, 0);
        Spawner(prefab, 1, true);
        StandIn.Run(10);
        // 2 + 2 × 9: the spawner with repeat rate 0 is expected to throw one volley of two, and
        // the forever spawner one volley a second from 1 s, nine of them before 10 s.
        Assert.Equal(2 + 2 * 9, Clones());
    }

    /// <summary>
    /// Two rigidbody pieces at local x 0 and 1, so each is pushed a known way from a contact one
    /// unit above the hit object's centre.
    /// </summary>
    static GameObject Debris()
    {
        var debris = Prefab("Debris");
        for (int i = 0; i < 2; i++)
        {
            var piece = new GameObject("Piece", typeof(Rigidbody));
            piece.transform.SetParent(debris.transform);
            piece.transform.localPosition = new Vector3(i, 0, 0);
        }
        return debris;
    }

    static T Sliceable<T>(int layer = 11) where T : Target
    {
        // Collider and Renderer exist before T is added, so they are in place when it wakes; layer
        // 11 scores for player one and layer 0 for player two.
        var go = new GameObject("Sliceable", typeof(Collider), typeof(Renderer));
        go.layer = layer;
        return go.AddComponent<T>();
    }

    static Resident Resident(int layer = 11)
    {
        var resident = Sliceable<Resident>(layer);
        resident.derezzed = Debris();
        resident.pointText = Prefab("Points", typeof(TextMesh));
        return resident;
    }

    [Fact]
    public void SlicingFiresTheHitOnceAndRemovesTheObject()
    {
        Manager();
        MainCamera();
        var hits = Count("HitTarget");
        var residentHits = Count("HitResident");
        var ouch = Count("OuchieZap");
        var target = Sliceable<Target>();
        var resident = Resident();
        // One frame lets both objects start before they are hit.
        StandIn.Frame();
        // Each object is sliced twice, yet each counter must read 1, so a repeat contact on an
        // object already hit fires nothing.
        Slice(target);
        Slice(target);
        Slice(resident);
        Slice(resident);
        Assert.Equal(1, hits());
        Assert.Equal(1, residentHits());
        Assert.Equal(1, ouch());
        Assert.False(resident.GetComponent<Renderer>().enabled);
        // A resident's hit shows −10 points.
        Assert.Equal("-10", GameObject.Find("Points(Clone)").GetComponent<TextMesh>().text);
        var pieces = GameObject.Find("Debris(Clone)").transform;
        Assert.Equal(11, pieces.GetChild(1).gameObject.layer);
        // Piece 0 sits right under the contact point, so it flies straight down at 5; piece 1 is
        // one unit to the right, so it moves toward +x.
        Assert.Equal(-5, pieces.GetChild(0).GetComponent<Rigidbody>().velocity.y, 3);
        Assert.True(pieces.GetChild(1).GetComponent<Rigidbody>().velocity.x > 0);
        // Destroy takes effect in the end-of-frame sweep, so the target is gone after one more
        // frame. The resident is expected to outlast that but be gone, along with its points text,
        // within half a second.
        StandIn.Frame();
        Assert.True(target == null);
        StandIn.Run(0.5f);
        Assert.True(resident == null);
        Assert.Null(GameObject.Find("Points(Clone)"));
    }

    [Fact]
    public void TargetsOutOfViewAreRemovedThreeSecondsLater()
    {
        MainCamera();
        var seen = Sliceable<Target>();
        var unseen = Sliceable<Target>();
        unseen.transform.position = new Vector3(100, 0, 0);
        // After one frame, seen is moved behind the camera at z −10. It is expected to last until
        // 2.9 s later and be gone by 3.1 s.
        StandIn.Frame();
        seen.transform.position = new Vector3(0, 0, -20);
        StandIn.Run(2.9f);
        Assert.True(seen != null);
        StandIn.Run(0.2f);
        Assert.True(seen == null);
        // The target at x 100 was out of view from the start, yet the test expects it alive at
        // about 5.8 s and gone by 6.1 s.
        StandIn.Run(2.7f);
        Assert.True(unseen != null);
        StandIn.Run(0.3f);
        Assert.True(unseen == null);
    }

    [Fact]
    public void ScoresFollowHitsAndDoublePoints()
    {
        var manager = Manager();
        MainCamera();
        var one = Make<ScoreManager>(s => s.scoreText = Make<Text>());
        var two = Make<ScoreManager>(s => { s.scoreText = Make<Text>(); s.isPlayer2 = true; });
        // Both score managers start before the hits.
        StandIn.Frame();
        // The layer-11 hit counts for player one and the layer-0 hit for player two, each worth 3.
        Slice(Sliceable<Target>());
        Slice(Sliceable<Target>(0));
        StandIn.Run(1.1f);
        Assert.Equal("3", one.scoreText.text);
        Assert.Equal("3", two.scoreText.text);

        // With player one doubled, 3 + 3 × 2 − 10 × 2 = −11. Player two's −10 hit is expected to
        // leave its shown score at 0, not below.
        manager.player1ScoreMultiplier = 2;
        Slice(Sliceable<Target>());
        Slice(Resident());
        Slice(Resident(0));
        StandIn.Run(3.1f);
        Assert.Equal("-11", one.scoreText.text);
        Assert.Equal("0", two.scoreText.text);
        Assert.Equal("-11", manager.getSinglePlayerScoreString());

        // With the second ScoreManager disabled, a layer-0 hit is expected to add nothing to the
        // manager's second score.
        two.enabled = false;
        Slice(Sliceable<Target>(0));
        StandIn.Run(1.1f);
        Assert.Equal("0", manager.getSecondPlayerScoreString());
    }

    [Fact]
    public void PowerUpsShowTheirLabelAndRunTheirEffect()
    {
        var manager = Manager();
        var blur = MainCamera().AddComponent<MotionBlur>();
        blur.enabled = false;
        var spawners = new GameObject("Spawners");
        // The tags tie each inactive child to its power-up; both children start off so that the
        // effects visibly switch them on.
        var frenzy = new GameObject("Frenzy") { tag = "frenzy_spawner" };
        var frozen = new GameObject("Frozen") { tag = "frozen_spawner" };
        foreach (var s in new[] { frenzy, frozen })
        {
            s.transform.SetParent(spawners.transform);
            s.SetActive(false);
        }
        Make<PowerUpEventManager>(p => p.spawnerObject = spawners);
        var anyHit = Count("HitPowerUp");
        var label = Prefab("Label", typeof(TextMesh));
        // Each call builds a fresh power-up, slices it and returns the label clone the hit
        // spawned.
        TextMesh Hit(PowerUpEvent kind)
        {
            var powerUp = Sliceable<PowerUp>();
            powerUp.powerUpEvent = kind;
            powerUp.derezzed = Debris();
            powerUp.powerUpText = label;
            Slice(powerUp);
            return GameObject.Find("Label(Clone)").GetComponent<TextMesh>();
        }

        var text = Hit(PowerUpEvent.FrozenTime);
        Assert.Equal(("FROZEN TIME", Color.cyan), (text.text, text.color));
        Assert.True(frozen.activeSelf && blur.enabled);
        // 0.01 is the default fixed step of 0.02 times the new timeScale of 0.5.
        Assert.Equal((0.5f, 0.01f), (Time.timeScale, Time.fixedDeltaTime));
        // Run counts real time, so frozen time is expected to last about 5 real seconds and then
        // restore the scale, the step and the blur.
        StandIn.Run(4.9f);
        Assert.True(frozen.activeSelf);
        StandIn.Run(0.2f);
        Assert.False(frozen.activeSelf || blur.enabled);
        Assert.Equal((1f, 0.02f), (Time.timeScale, Time.fixedDeltaTime));

        text = Hit(PowerUpEvent.GlitterBomb);
        Assert.Equal(("VIRUS FRENZY", Color.magenta), (text.text, text.color));
        Assert.True(frenzy.activeSelf);
        StandIn.Run(3.1f);
        Assert.False(frenzy.activeSelf);

        text = Hit(PowerUpEvent.DoublePoints);
        Assert.Equal(("DOUBLE POINTS", Color.yellow), (text.text, text.color));
        Assert.Equal(2, manager.player1ScoreMultiplier);
        // Double points is expected to end within 2.6 s, and the three power-up hits give three
        // HitPowerUp events.
        StandIn.Run(2.6f);
        Assert.Equal(1, manager.player1ScoreMultiplier);
        Assert.Equal(3, anyHit());
    }

    [Fact]
    public void CancelTogglesThePause()
    {
        // The panel is created active, so the first check shows that UIPause hides it before any
        // frame runs.
        var pause = Make<UIPause>(p => p.pausePanel = new GameObject("PausePanel"));
        Assert.False(pause.pausePanel.activeSelf);
        // A press is copied into Input.down at the start of the next frame and cleared at its end,
        // so each press toggles the pause once.
        StandIn.Press("Cancel");
        StandIn.Frame();
        Assert.Equal(0, Time.timeScale);
        Assert.True(pause.pausePanel.activeSelf);
        StandIn.Press("Cancel");
        StandIn.Frame();
        Assert.Equal(1, Time.timeScale);
        Assert.False(pause.pausePanel.activeSelf);
    }

    [Fact]
    public void MusicBoxPlaysTheTitleLoopedAndSwitches()
    {
        var manager = Manager();
        Make<MusicBox>(m => m.musicTitle = "Theme");
        StandIn.Frame();
        // The AudioSource sits on the manager's object, and its clip name is "Music/" followed by
        // the title.
        var source = manager.GetComponent<AudioSource>();
        var clip = source.clip;
        Assert.Equal("Music/Theme", clip.name);
        Assert.True(source.loop && source.isPlaying);
        // Asking for the path already playing keeps the same clip object; a new path replaces the
        // clip and plays it.
        manager.startAudio("Music/Theme");
        Assert.Same(clip, source.clip);
        manager.startAudio("Music/Boss");
        Assert.Equal("Music/Boss", source.clip.name);
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void CrtEffectDrawsEveryFrameThroughItsMaterial()
    {
        var shader = new Shader { name = "CRT" };
        var crt = Make<CRTEffect>(c => { c.CRTShader = shader; c.gameObject.AddComponent<Camera>(); });
        // Render runs the effect's image pass. Graphics.screen, replaced at each reset, records
        // the material and the pass used.
        crt.GetComponent<Camera>().Render();
        var material = Graphics.screen.material;
        Assert.Same(shader, material.shader);
        Assert.Equal(0, Graphics.screen.pass);
        // Destroy is applied in the next frame's sweep, and the effect's material goes with it.
        Object.Destroy(crt.gameObject);
        StandIn.Frame();
        Assert.True(material == null);
    }

    [Fact]
    public void ItemRotationTurnsAboutItsForwardAxis()
    {
        var item = Make<ItemRotation>();
        // The turn follows scaled time: −45° after 0.5 s puts the right axis at y −0.7071, and
        // −180° after 2 s turns it to x −1, so the rate is −90° a second about z.
        StandIn.Frame(0.5f);
        var right = item.transform.rotation * Vector3.right;
        Assert.Equal(-0.7071, right.y, 3);
        StandIn.Frame(1.5f);
        Assert.Equal(-1, (item.transform.rotation * Vector3.right).x, 3);
    }
}
