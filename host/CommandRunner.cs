/*
 * Drives the game from typed lines. Start registers the GamePlay scene's builder, queues its load
 * and runs a frame. Run then splits each line into a command word and one argument and dispatches
 * it. Every command that changes the game advances the player loop through RunFrames or Frame, a
 * fixed step of 1/60 s each. A held finger stays in heldTouch across frames until Release ends it.
 */
using System;
using System.Globalization;
using System.Linq;
using BallGame;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part: loads the GamePlay scene, runs the frames, turns typed commands into taps,
/// touches and the back key, and prints the screen as text. Time passes only in commands.
/// </summary>
public class CommandRunner
{
    public const int FramesPerSecond = 60;
    /// <summary>
    /// Null while no finger is down; RunFrames sends it into every frame, so a finger from TouchAt
    /// stays down through later waits.
    /// </summary>
    Touch? heldTouch;

    public void Start()
    {
        SceneManager.AddScene("GamePlay", GamePlayScene.Build);
        SceneManager.LoadSceneAsync("GamePlay");
        RunFrames(1);
    }

    public void Run(string line)
    {
        // A blank line gives command "", which does nothing; words after the second are ignored.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : "";
        string argument = words.Length > 1 ? words[1] : "";
        try
        {
            switch (command)
            {
                case "": break;
                case "tap": Tap(argument); break;
                // A swipe with any other argument falls to default and prints the usage line.
                case "swipe" when argument == "left" || argument == "right": Swipe(argument == "right" ? 1f : -1f); break;
                case "touch": TouchAt(Number(argument)); break;
                case "release": Release(); break;
                case "drag": Drag(Number(argument)); break;
                case "back": Input.PressKey(KeyCode.Escape); RunFrames(1); break;
                // Seconds become whole frames: "wait 1.1" gives Math.Round(66.0) = 66 frames, and
                // "wait 0.01" rounds 0.6 up to 1.
                case "wait": RunFrames((int)Math.Round(Number(argument) * FramesPerSecond)); break;
                case "show": Show(); break;
                // Thrown so that unknown words share the catch with an unparsable or empty
                // argument, which float.Parse also reports as a FormatException.
                default: throw new FormatException();
            }
        }
        catch (FormatException)
        {
            Console.WriteLine("Unknown command: " + line + " (tap NAME, swipe left|right, touch X, release, drag DX, back, wait S, show)");
        }
    }

    /// <summary>
    /// Invariant culture, so "1.5" parses the same under any machine locale.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    // A scene loaded at the end of the last frame gets one more, so that its Starts have run.
    public void RunFrames(int count)
    {
        bool loaded = false;
        // With count 1 and a load in that frame, i reaches 1 with loaded true, so a second frame
        // runs; count 0 runs none.
        for (int i = 0; (i < count || loaded) && !Application.isQuitRequested; i++)
        {
            loaded = Frame(heldTouch == null ? new Touch[0] : new[] { heldTouch.Value });
            // A Began finger is sent as Began for exactly one frame, then as Stationary; an Ended
            // one is sent once, then dropped.
            if (heldTouch?.phase == TouchPhase.Ended)
            {
                heldTouch = null;
            }
            else if (heldTouch?.phase == TouchPhase.Began)
            {
                // Touch is a struct, so the copy is changed and stored back.
                Touch touch = heldTouch.Value;
                touch.phase = TouchPhase.Stationary;
                heldTouch = touch;
            }
        }
    }

    static bool Frame(Touch[] touches)
    {
        Input.touches = touches;
        bool loaded = PlayerLoop.Step(1f / FramesPerSecond);
        // Cleared after the step, so no touch lingers outside a frame.
        Input.touches = new Touch[0];
        return loaded;
    }

    void Tap(string name)
    {
        // The first enabled button with exactly this name is clicked by invoking its listeners,
        // not by a touch.
        Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name && b.enabled);
        if (button == null)
        {
            Console.WriteLine("No active button " + name);
            return;
        }
        button.onClick.Invoke();
        RunFrames(1);
    }

    // A quick stroke of a quarter of the screen's width, over three frames.
    static void Swipe(float direction)
    {
        // Swipe bypasses heldTouch and RunFrames, so it gets no extra frame after a scene load; on
        // a 1080-wide screen the finger moves 270 across.
        Touch touch = new Touch { fingerId = 1, position = new Vector2(Screen.width / 2f, Screen.height / 2f), phase = TouchPhase.Began };
        Frame(new[] { touch });
        touch.deltaPosition = new Vector2(direction * Screen.width / 4f, 0f);
        touch.deltaTime = 1f / FramesPerSecond;
        touch.position += touch.deltaPosition;
        touch.phase = TouchPhase.Moved;
        Frame(new[] { touch });
        touch.phase = TouchPhase.Ended;
        Frame(new[] { touch });
    }

    // A finger held at screen x until release.
    void TouchAt(float x)
    {
        heldTouch = new Touch { position = new Vector2(x, Screen.height / 4f), phase = TouchPhase.Began };
        RunFrames(1);
    }

    void Release()
    {
        // With no finger down, nothing happens and no frame runs.
        if (heldTouch == null) return;
        Touch touch = heldTouch.Value;
        touch.phase = TouchPhase.Ended;
        heldTouch = touch;
        RunFrames(1);
    }

    // What the carousel's scroll view and its drag events do.
    void Drag(float dx)
    {
        Slidercontroller slider = UnityEngine.Object.FindObjectOfType<Slidercontroller>();
        if (slider == null)
        {
            Console.WriteLine("Nothing to drag");
            return;
        }
        slider.startDrag();
        slider.panel.anchoredPosition += new Vector2(dx, 0f);
        RunFrames(1);
        slider.StopDrag();
        RunFrames(1);
    }

    // Each active object with a Text, an Image or a Button; falling things with their place, while
    // on the screen.
    public static void Show()
    {
        Console.WriteLine("--- screen ---");
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            Vector3 p = t.position;
            bool placed = t.GetComponent<Collider2D>() != null;
            // Things with a Collider2D are placed around the origin, so on a 1080-wide screen one
            // at x 600 is off screen and skipped.
            if (placed && (Math.Abs(p.x) > Screen.width / 2f || Math.Abs(p.y) > Screen.height / 2f)) continue;
            string shown = "";
            Text text = t.GetComponent<Text>();
            if (text != null && text.enabled) shown += " \"" + text.text + "\"";
            Image image = t.GetComponent<Image>();
            if (image != null && image.enabled && image.sprite != null) shown += " " + image.sprite.name;
            if (t.GetComponent<Button>() != null) shown += " [button]";
            // Objects with nothing to show are skipped; a disabled Button is still marked.
            if (shown == "") continue;
            if (placed) shown += $" at ({p.x:0}, {p.y:0})";
            Console.WriteLine(Path(t) + ":" + shown);
        }
    }

    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
}
