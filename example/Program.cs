using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Runs the game from typed commands, one a line, and prints what changed on screen after each.
/// An optional seed argument makes a run repeatable.
/// </summary>
public static class Program
{
    static readonly Dictionary<string, Vector2> directions = new Dictionary<string, Vector2>
    {
        { "up", new Vector2(0f, 1f) }, { "down", new Vector2(0f, -1f) },
        { "left", new Vector2(-1f, 0f) }, { "right", new Vector2(1f, 0f) }
    };

    public static void Main(string[] args)
    {
        if (args.Length > 0)
        {
            UnityEngine.Random.InitState(int.Parse(args[0]));
        }
        GameScene.Load(Path.Combine(AppContext.BaseDirectory, "save"));
        Driver.Wait(1f);
        Dictionary<string, string> before = Driver.Screen();
        Print(new Dictionary<string, string>(), before);
        for (string line; (line = Console.ReadLine()) != null;)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            if (Console.IsInputRedirected)
            {
                Console.WriteLine("> " + line.Trim());
            }
            string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
            string answer = Run(words[0], argument, before);
            if (answer != null)
            {
                Console.WriteLine(answer);
            }
            Dictionary<string, string> now = Driver.Screen();
            Print(before, now);
            before = now;
        }
    }

    /// <summary>
    /// Carries out one command; the answer is null when it was done.
    /// </summary>
    static string Run(string command, string argument, Dictionary<string, string> before)
    {
        float seconds;
        switch (command)
        {
            case "click":
                if (Driver.Blocked())
                {
                    return "the fade overlay takes clicks until the fade ends";
                }
                return Driver.Click(argument) ? null : "nothing named '" + argument + "' to click on screen";
            case "tap":
                Driver.Tap();
                return null;
            case "swipe":
                if (!directions.ContainsKey(argument))
                {
                    return "swipe takes up, down, left or right";
                }
                Driver.Swipe(directions[argument]);
                return null;
            case "hold":
            case "wait":
                if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0f)
                {
                    return command + " takes a number of seconds";
                }
                if (command == "hold")
                {
                    Driver.Hold(seconds);
                }
                else
                {
                    Driver.Wait(seconds);
                }
                return null;
            case "key":
                if (!Enum.TryParse(argument, out KeyCode key) || key == KeyCode.None)
                {
                    return "key takes UpArrow, DownArrow, LeftArrow or RightArrow";
                }
                Driver.Key(key);
                return null;
            case "show":
                before.Clear();
                return null;
            default:
                return "unknown command '" + command + "': click NAME, tap, swipe DIRECTION, hold SECONDS, key KEYCODE, wait SECONDS, show";
        }
    }

    /// <summary>
    /// New or changed items with +, items gone from the screen with -.
    /// </summary>
    static void Print(Dictionary<string, string> before, Dictionary<string, string> now)
    {
        foreach (KeyValuePair<string, string> item in before)
        {
            if (!now.ContainsKey(item.Key))
            {
                Console.WriteLine("- " + item.Value);
            }
        }
        foreach (KeyValuePair<string, string> item in now)
        {
            if (!before.TryGetValue(item.Key, out string old) || old != item.Value)
            {
                Console.WriteLine("+ " + item.Value);
            }
        }
    }
}
