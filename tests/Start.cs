using System;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the example does and runs its frames.</summary>
public static class Start
{
    private static bool registered;

    public static void TitleScene()
    {
        if (!registered)
        {
            Scenes.Register();
            registered = true;
        }
        Load("Title Scene");
    }

    public static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        EngineLoop.Frame(0.02f);
        EngineLoop.Exceptions.Clear();
    }

    public static void Frames(int count = 1)
    {
        for (int i = 0; i < count; i++) EngineLoop.Frame(0.02f);
    }

    /// <summary>What the game printed while the action ran.</summary>
    public static string Output(Action action)
    {
        TextWriter old = Console.Out;
        StringWriter captured = new StringWriter();
        Console.SetOut(captured);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(old);
        }
        return captured.ToString();
    }

    public static string Scene { get { return SceneManager.GetActiveScene().name; } }

    /// <summary>Runs frames until the condition holds, for up to five seconds.</summary>
    public static void Until(Func<bool> condition, string what)
    {
        DateTime end = DateTime.Now.AddSeconds(5);
        while (!condition() && DateTime.Now < end)
        {
            EngineLoop.Frame(0.02f);
            Thread.Sleep(5);
        }
        Assert.True(condition(), "still waiting for " + what);
    }

    /// <summary>A scene field of a handler, as the scene wires it.</summary>
    public static T Field<T>(object handler, string name)
    {
        return (T)handler.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(handler);
    }
}
