/*
 * Builds the scene the machine scripts run in: it clears the player's static lists, then creates
 * the named objects, cameras, a sound manager with three clips, 75 board cells, the result and
 * bingo texts and 75 numbered ball prefabs. It then puts Rotation1copy or BingoRotator on a
 * Machine object and fills that script's serialized fields by name. Click, Play and the read-only
 * properties let the example and the tests drive a run and read back what it shows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene as the scripts expect it, built the way Unity's scene loader would. Missing art is a
/// blank placeholder: no models, sounds or pictures.
/// </summary>
public class Scene
{
    /// <summary>
    /// Each frame lasts this long, so Play(1.5f) runs 90 frames.
    /// </summary>
    public const float FrameTime = 1f / 60;
    /// <summary>
    /// MarkedCells compares cell colours to this value exactly, so a cell counts as marked only if
    /// ColorChanger gave it this very colour.
    /// </summary>
    public static readonly Color DrawnColor = new Color(1f, 0.92f, 0.016f, 1f);
    public readonly Dictionary<string, GameObject> Objects = new Dictionary<string, GameObject>();
    public readonly MonoBehaviour Machine;
    public readonly Image[] Cells = new Image[75];
    public readonly TMP_Text ResultText;
    public readonly TMP_Text BingoText;
    public readonly Camera SubCamera;
    public readonly AudioSource Audio;

    public Scene(string script)
    {
        // Must come before any object is made: each new GameObject adds itself to Player.Objects,
        // so this clears the last scene's objects and pending invokes without losing this scene's
        // own.
        Player.Clear();
        foreach (string name in new[] { "MainCamera", "SubCamera", "SubCamera1", "Camera2", "Camera3", "Canvas1", "Bingo", "SoundManager", "Button", "LotteryPanel" })
        {
            Objects[name] = new GameObject(name);
        }
        SubCamera = Objects["SubCamera"].AddComponent<Camera>();
        Audio = Objects["SoundManager"].AddComponent<AudioSource>();
        Player.Set(Objects["SoundManager"].AddComponent<SoundManager>(), "clips", new[] { new AudioClip("sound1 (spin)"), new AudioClip("sound2 (drop)"), new AudioClip("sound3 (close-up)") });
        for (int i = 0; i < Cells.Length; i++)
        {
            Cells[i] = new GameObject("Cell" + (i + 1)).AddComponent<Image>();
        }
        ResultText = new GameObject("ResultText").AddComponent<TMP_Text>();
        BingoText = new GameObject("BingoText").AddComponent<TMP_Text>();
        BingoText.text = "BINGO!";
        GameObject[] balls = new GameObject[75];
        for (int i = 0; i < balls.Length; i++)
        {
            // Named by number alone, so drawing 7 clones a ball named "7(Clone)", the name that
            // NewestBall and the tests look for.
            balls[i] = new GameObject((i + 1).ToString());
            balls[i].AddComponent<Rigidbody>();
        }

        GameObject machine = new GameObject("Machine");
        // Any other name builds BingoRotator, and only that branch adds a ColorChanger to mark
        // cells.
        if (script == "Rotation1copy")
        {
            Machine = machine.AddComponent<Rotation1copy>();
        }
        else
        {
            Machine = machine.AddComponent<BingoRotator>();
            ColorChanger colorChanger = machine.AddComponent<ColorChanger>();
            Player.Set(colorChanger, "cells", Cells);
            Player.Set(colorChanger, "drawnColor", DrawnColor);
        }
        // The names must match the machine's fields exactly, because Set finds them by reflection,
        // private ones included.
        Player.Set(Machine, "Button", Objects["Button"]);
        Player.Set(Machine, "LotteryPanel", Objects["LotteryPanel"]);
        Player.Set(Machine, "resultText", ResultText);
        Player.Set(Machine, "_text", BingoText);
        Player.Set(Machine, "prefab", balls);
    }

    // The Button's OnClick.
    public void Click() => Machine.GetType().GetMethod("Rotate").Invoke(Machine, null);

    public static void Play(float seconds)
    {
        // Rounds to whole frames: 40f / 60 seconds gives 40 frames, and 0.25 gives 15.
        for (int frame = 0; frame < Math.Round(seconds * 60); frame++)
        {
            Player.Frame(FrameTime);
        }
    }

    /// <summary>
    /// The first active camera in this order, so if two are active, the earlier one is reported.
    /// </summary>
    public string ActiveCamera => new[] { "MainCamera", "SubCamera", "SubCamera1", "Camera2", "Camera3" }.FirstOrDefault(c => Objects[c].activeSelf) ?? "none";

    public bool Shows(string name) => Objects[name].activeSelf;

    public IEnumerable<int> MarkedCells => Enumerable.Range(1, 75).Where(n => Cells[n - 1].color == DrawnColor);

    /// <summary>
    /// Cuts the text to the revealed count: a limit of 2 on "BINGO!" gives "BI", and a limit beyond
    /// the length gives all of it.
    /// </summary>
    public string VisibleBingoText => BingoText.text.Substring(0, Math.Min(BingoText.text.Length, BingoText.maxVisibleCharacters));

    /// <summary>
    /// Clones are appended to Player.Objects as they are made, so the last one is the newest ball;
    /// the result is null before any draw.
    /// </summary>
    public GameObject NewestBall => Player.Objects.LastOrDefault(o => o.name.EndsWith("(Clone)"));

    public string Describe()
    {
        string shown = string.Join(" ", new[] { "Button", "LotteryPanel", "Bingo", "Canvas1" }.Where(Shows));
        GameObject ball = NewestBall;
        string balls = ball == null ? "no ball" : $"ball {ball.name} at {ball.transform.position} kinematic {ball.GetComponent<Rigidbody>().isKinematic}";
        return string.Format(CultureInfo.InvariantCulture, "t={0:0.00}s camera {1}; shows {2}; result \"{3}\"; marked [{4}]; bingo \"{5}\"; {6}; SubCamera fieldOfView {7}",
            Player.Time, ActiveCamera, shown, ResultText.text, string.Join(",", MarkedCells), VisibleBingoText, balls, SubCamera.fieldOfView);
    }
}
