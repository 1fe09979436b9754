using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Host {
    // Runs the example's player with these steps; its exit code and what it printed.
    public static (int code, string output) Run(params string[] steps) {
        int code = 0;
        string output = Log(() => code = Player.Main(steps));
        return (code, output);
    }

    // The screen the player printed under the heading that starts with these words.
    public static string Screen(string output, string heading) {
        string after = output.Substring(output.IndexOf("--- " + heading, StringComparison.Ordinal));
        after = after.Substring(after.IndexOf('\n') + 1);
        int end = after.IndexOf("--- ", StringComparison.Ordinal);
        return end < 0 ? after : after.Substring(0, end);
    }

    // Boots a one-scene world that the test builds, and plays its first frame.
    public static void Build(Action build) {
        PlayerLoop.Boot(("Test", build));
        PlayerLoop.Frame();
    }

    public static T Find<T>() where T : UnityEngine.Object { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }

    // What the action printed, Debug.Log lines included.
    public static string Log(Action action) {
        TextWriter console = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try {
            action();
        }
        finally {
            Console.SetOut(console);
        }
        return writer.ToString();
    }

    // Plays the game's own steps, quietly.
    public static void Steps(params string[] steps) {
        Log(() => Assert.All(steps, step => Assert.True(Player.Step(step), step)));
    }
}
