// Stand-in for the Unity engine's player loop: the host side (not Unity API) that runs frames, presses buttons and resets the world.
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;

namespace UnityEngine
{
    /// <summary>
    /// Advances one frame at a time: Start for behaviours not yet started, Update, due coroutines,
    /// rigidbody moves, queued destroys, then a queued level load that kills every unkept root
    /// object. Unity steps physics on a fixed timestep before Update; here bodies move once per
    /// frame, after Update, by the scaled frame time.
    /// </summary>
    public static class StandIn
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Object> doomed = new List<Object>();
        static HashSet<string> pressed = new HashSet<string>();
        internal static int frame;

        static List<Behaviour> Behaviours() => objects.SelectMany(g => g.components).OfType<Behaviour>().ToList();

        // One frame: Start, Update, coroutines and invokes, physics, then the end of the frame.
        public static void Frame(float seconds = 1 / 60f)
        {
            frame++;
            Input.down = pressed;
            pressed = new HashSet<string>();
            Time.deltaTime = seconds * Time.timeScale;
            Time.now += Time.deltaTime;
            Time.real += seconds;
            foreach (var b in Behaviours())
                if (b.on && !b.started)
                {
                    b.started = true;
                    b.Send("Start");
                }
            foreach (var b in Behaviours())
                if (b.on && b.started) b.Send("Update");
            foreach (var c in routines.ToList())
                if (routines.Contains(c) && c.Due) c.Step();
            foreach (var body in objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Rigidbody>().ToList())
                body.Move(Time.deltaTime);
            while (doomed.Count > 0)
            {
                var o = doomed[0];
                doomed.RemoveAt(0);
                if (o is GameObject go) go.Kill();
                else o.destroyed = true;
            }
            if (Application.pending != null)
            {
                var level = Application.pending;
                Application.pending = null;
                foreach (var go in objects.Where(g => g.transform.parent == null && !g.kept).ToList()) go.Kill();
                if (!Application.levels.Contains(level)) Application.levels.Add(level);
                Application.loadedLevelName = level;
            }
            Input.down.Clear();
        }

        // Frames of 1/60 s until that much real time has passed.
        public static void Run(float seconds)
        {
            var end = Time.real + seconds - 1e-6;
            while (Time.real < end) Frame();
        }

        // The button reads as pressed down in the next frame.
        public static void Press(string button) => pressed.Add(button);

        public static void Reset()
        {
            foreach (var go in objects.ToList()) go.Kill();
            routines.Clear();
            doomed.Clear();
            pressed.Clear();
            Input.down.Clear();
            PlayerPrefs.DeleteAll();
            Time.now = Time.real = 0;
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
            Application.pending = null;
            Application.levels.Clear();
            Application.loadedLevelName = "";
            Graphics.screen = new RenderTexture();
            FB.Reset();
        }
    }
}
