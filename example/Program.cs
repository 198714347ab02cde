using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

// Plays the Unity player's part: builds the scene, plays the first frame (Start), then each argument:
// "spin" clicks the Button, "1" holds key 1 down for one frame, a number plays that many seconds.
string script = args.FirstOrDefault() == "Rotation1copy" ? "Rotation1copy" : "BingoRotator";
Scene scene = new Scene(script);
Player.Frame(Scene.FrameTime);
Console.WriteLine(script + ": " + scene.Describe());
foreach (string arg in args.SkipWhile(a => a == "Rotation1copy"))
{
    if (arg == "spin")
    {
        scene.Click();
    }
    else if (arg == "1")
    {
        Player.Frame(Scene.FrameTime, KeyCode.Alpha1);
    }
    else
    {
        Scene.Play(float.Parse(arg, CultureInfo.InvariantCulture));
    }
    Console.WriteLine(arg + ": " + scene.Describe());
}
