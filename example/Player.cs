// The host's player: loads scene 0 and plays, taking the steps named on its command line in turn.
// A step is a button caption to click as soon as it is drawn, Pause to press the Pause button, or
// wait:N to play N simulated seconds.
using System;
using System.Globalization;
using UnityEngine;

public static class Player {
    const float step_limit = 120;
    const float tail = 5;

    public static int Main(string[] args) {
        Scenes.Boot();
        foreach (string step in args)
            if (!Step(step))
                return 1;
        Wait(tail);
        Print("final screen");
        return 0;
    }

    // False when the step's button was not drawn within the step limit.
    public static bool Step(string step) {
        if (step == "Pause") {
            Input.Press("Pause");
            return true;
        }
        if (step.StartsWith("wait:")) {
            Wait(float.Parse(step.Substring(5), CultureInfo.InvariantCulture));
            return true;
        }
        string button = "[" + step + "]";
        float limit = Time.realtimeSinceStartup + step_limit;
        while (!PlayerLoop.screen.Exists(line => line.Contains(button))) {
            if (Time.realtimeSinceStartup >= limit) {
                Print("step \"" + step + "\" never came: the screen after " + step_limit + " simulated seconds");
                return false;
            }
            PlayerLoop.Frame();
        }
        Print("click \"" + step + "\"");
        PlayerLoop.Click(step);
        PlayerLoop.Frame();
        return true;
    }

    public static void Wait(float seconds) {
        for (int frames = (int)Math.Round(seconds / Time.fixedDeltaTime); frames > 0; frames--)
            PlayerLoop.Frame();
    }

    static void Print(string heading) {
        Console.WriteLine("--- " + heading + " (" + Time.realtimeSinceStartup.ToString("F2", CultureInfo.InvariantCulture) + " s) ---");
        foreach (string line in PlayerLoop.screen)
            Console.WriteLine(line);
    }
}
