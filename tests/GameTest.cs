// What every test shares: a fresh engine, the printed output, and the scene objects the host would build.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;
    readonly List<(string, UnityAction)> listeners = new List<(string, UnityAction)>();

    protected GameTest()
    {
        StandIn.Reset();
        Console.SetOut(output);
    }

    public void Dispose()
    {
        foreach (var (name, listener) in listeners) EventManager.StopListening(name, listener);
        StandIn.Reset();
        Console.SetOut(console);
    }

    protected string Printed => output.ToString();

    protected static GameManager Manager()
    {
        var manager = new GameObject("GameManager", typeof(GameManager)).GetComponent<GameManager>();
        StandIn.Frame();
        return manager;
    }

    // A component whose fields are set before it wakes, as a scene loads it.
    protected static T Make<T>(Action<T> set = null, string name = "Object") where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        var component = go.AddComponent<T>();
        set?.Invoke(component);
        go.SetActive(true);
        return component;
    }

    protected Func<int> Count(string eventName)
    {
        int count = 0;
        UnityAction listener = () => count++;
        EventManager.StartListening(eventName, listener);
        listeners.Add((eventName, listener));
        return () => count;
    }

    protected static GameObject MainCamera()
    {
        var go = new GameObject("Main Camera", typeof(Camera));
        go.tag = "MainCamera";
        go.transform.position = new Vector3(0, 0, -10);
        return go;
    }

    // A prefab under an inactive holder, so only its copies run.
    protected static GameObject Prefab(string name, params Type[] components)
    {
        var holder = new GameObject("Prefabs");
        holder.SetActive(false);
        var go = new GameObject(name, components);
        go.transform.SetParent(holder.transform);
        return go;
    }

    // The swipe object touching the target just above its centre.
    protected static void Slice(Component target) => target.gameObject.SendMessage("OnCollisionEnter", new Collision
    {
        gameObject = new GameObject("Line"),
        contacts = new[] { new ContactPoint { point = target.transform.position + Vector3.up } },
    });
}
