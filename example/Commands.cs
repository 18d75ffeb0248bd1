/*
 * Drives the game from text commands and prints what the screen shows. Run drops anything after
 * '#', splits the rest into at most three words and dispatches on the first word. Commands that
 * take time go through Frames, which advances the Engine by fixed frames. UI commands find a
 * component by object name through Find, then run the game's own handler inside Handle, so an
 * exception thrown by the game is printed and the input loop goes on. Missing words, bad numbers
 * and unknown names are caught in Run and reported on one line.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's side: frames of real time, touches, taps on UI elements, and the screen as text.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Each simulated frame is a sixtieth of a second, and Frames rounds every requested duration
    /// to whole frames of this length.
    /// </summary>
    private const float FrameTime = 1 / 60f;

    public static void Run(string line)
    {
        // Splitting into at most three parts leaves the rest of the line in words[2]. This lets
        // "type" text contain spaces and lets "drag" carry its y and duration there: "drag 10 20
        // 0.5" gives ["drag", "10", "20 0.5"].
        string[] words = line.Split('#')[0].Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        // A blank line or a line that is only a comment does nothing.
        if (words.Length == 0) return;
        try
        {
            switch (words[0])
            {
                case "wait":
                    Frames(Number(words[1]), null);
                    break;
                case "press":
                    Input.Press(Number(words[1]), Number(words[2]));
                    break;
                case "drag":
                    string[] args = words[2].Split(' ');
                    // A drag continues a touch that "press" started, and it starts from the
                    // current mouse position.
                    if (!Input.GetMouseButton(0)) throw new ArgumentException("no finger is down");
                    Vector3 from = Input.mousePosition, to = new Vector3(Number(words[1]), Number(args[0]));
                    // t runs from 1/count up to 1, so the last frame lands exactly on the target.
                    // Over 0.05 s that is 3 frames, at t = 1/3, 2/3 and 1.
                    Frames(Number(args[1]), t => Input.Move(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t));
                    break;
                case "release":
                    Input.Release();
                    break;
                case "tap":
                    Button button = Find<Button>(words[1]);
                    // Scenes builds hidden buttons as not interactable, so tapping one is reported
                    // as an input error instead of clicking it.
                    if (!button.interactable) throw new ArgumentException(words[1] + " is not interactable");
                    Handle(button.onClick.Invoke);
                    break;
                case "slide":
                    Slider slider = Find<Slider>(words[1]);
                    float value = Number(words[2]);
                    // The number is parsed before Handle, so a bad value is reported as input
                    // rather than as a game exception.
                    Handle(() => slider.value = value);
                    break;
                case "type":
                    InputField field = Find<InputField>(words[1]);
                    // A literal \n in the command becomes a newline. With no text given, an empty
                    // string is typed.
                    string text = words.Length > 2 ? words[2].Replace("\\n", "\n") : "";
                    Handle(() =>
                    {
                        field.text = text;
                        field.onEndEdit.Invoke(text);
                    });
                    break;
                case "show":
                    Console.Write(Screen());
                    break;
                default:
                    throw new ArgumentException("unknown command");
            }
        }
        catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
        {
            // Index errors come from missing words, as in "press 5", and format errors come from
            // bad numbers. Any other exception, such as one thrown during a frame, is not caught
            // here.
            Console.WriteLine("cannot do '" + line.Trim() + "': " + (e is ArgumentException ? e.Message : "a value is missing or wrong"));
        }
    }

    /// <summary>Runs the game's handler; an error in it is logged and play goes on, as in Unity.</summary>
    private static void Handle(Action handler)
    {
        try
        {
            handler();
        }
        catch (Exception e)
        {
            Console.WriteLine(e.GetType().Name + ": " + e.Message);
        }
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same on every machine locale.
    /// </summary>
    private static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    private static void Frames(float seconds, Action<float> each)
    {
        // There is at least one frame, so "wait 0" still advances once. 0.01 s gives 0.6, which
        // rounds to 1 frame.
        int count = Math.Max(1, (int)Math.Round(seconds / FrameTime));
        for (int i = 1; i <= count; i++)
        {
            // The step runs before the frame, so that frame already sees the new position.
            each?.Invoke(i / (float)count);
            Engine.Frame(FrameTime);
        }
    }

    /// <summary>
    /// Takes the first object with that name that has a T, skipping same-named objects without one.
    /// When none is found it throws ArgumentException, which Run reports.
    /// </summary>
    private static T Find<T>(string name) where T : Component =>
        Engine.Objects.Where(o => o.name == name).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null)
        ?? throw new ArgumentException("no " + typeof(T).Name + " named " + name + " on the screen");

    /// <summary>
    /// The panels shown, the visible texts and labels, then the ball and the camera.
    /// </summary>
    public static string Screen()
    {
        // A single snapshot keeps all the passes below over the same set of objects.
        var objects = Engine.Objects.ToList();
        // Only objects named pnl_ whose Image is enabled and more than half opaque are listed.
        // Hidden graphics from Scenes have alpha 0, and so does the transparent pnl_touch, so
        // neither is ever listed.
        string text = "panels:" + string.Concat(objects.Where(o => o.name.StartsWith("pnl_"))
            .Select(o => o.GetComponent<Image>()).Where(i => i != null && i.enabled && i.color.a > 0.5f).Select(i => " " + i.name)) + "\n";
        foreach (GameObject o in objects)
        {
            // A Text is listed only when it is enabled and not fully transparent. A TextMesh is
            // always listed.
            if (o.GetComponent<Text>() is Text t && t.enabled && t.color.a > 0) text += o.name + ": " + t.text + "\n";
            if (o.GetComponent<TextMesh>() is TextMesh m) text += o.name + ": " + m.text + "\n";
        }
        text += string.Concat(GUI.Labels.Select(l => l.Key + ": " + l.Value + "\n"));
        // The ball and camera lines appear only when a PlayerController exists, as in the Game
        // scene.
        PlayerController ball = objects.Select(o => o.GetComponent<PlayerController>()).FirstOrDefault(p => p != null);
        if (ball != null)
        {
            Vector3 p = ball.transform.position;
            // Position to two decimals, then the material colour as six hex digits, without alpha.
            text += string.Format(CultureInfo.InvariantCulture, "ball: {0:0.00} {1:0.00} {2:0.00} #{3}\n", p.x, p.y, p.z,
                ColorUtility.ToHtmlStringRGB(ball.GetComponent<MeshRenderer>().material.color));
            text += string.Format(CultureInfo.InvariantCulture, "camera: {0:0.00}\n", Camera.main.transform.position.y);
        }
        return text;
    }
}
