/*
 * Runs the game from the console: it registers the scene builders, boots the Start scene and hands
 * each typed line to Commands.Run. Commands.Run turns a line into mouse, key or button input plus
 * whole engine frames, or prints the scene. Registration must come first, because Boot builds the
 * named scene from the registered builders at once. Game time moves only by the frames a command
 * runs.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The console host: loads the Start scene, then runs the game between typed commands, one a line, until
/// the input ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Engine.Boot("Start");
        Console.WriteLine("Commands: wait S | click X Y | drag X1 Y1 X2 Y2 | key Escape | press Type.Method [N] | show");
        string line;
        // Stops at the end of input, when ReadLine gives null, or once game code has set
        // quitRequested through Application.Quit during a frame.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Commands.Run(line, Console.Out);
        }
    }
}

public static class Commands
{
    public static void Run(string line, TextWriter output)
    {
        // Repeated spaces are dropped, so a blank line gives no words and the null case below does
        // nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        try
        {
            switch (words.FirstOrDefault())
            {
                case null:
                    break;
                case "wait":
                    // The seconds become frames of the fixed 0.02 s step, rounded to even: "wait
                    // 1" runs 50 frames, "wait 0.01" rounds 0.5 down to 0 and runs none, and a
                    // negative time runs none.
                    for (int frames = (int)Math.Round(Number(1) / Time.deltaTime); frames > 0 && !Application.quitRequested; frames--)
                    {
                        Engine.Frame();
                    }
                    break;
                case "click":
                    Engine.MouseDown(new Vector2(Number(1), Number(2)));
                    Engine.Frame();
                    Engine.MouseUp();
                    Engine.Frame();
                    break;
                case "drag":
                    Engine.MouseDown(new Vector2(Number(1), Number(2)));
                    Engine.Frame();
                    // The press frame above sends OnMouseDown at the first point. The two frames
                    // after the move each send OnMouseDrag at the new point, and the last frame
                    // sends OnMouseUp.
                    Engine.MouseMove(new Vector2(Number(3), Number(4)));
                    Engine.Frame();
                    Engine.Frame();
                    Engine.MouseUp();
                    Engine.Frame();
                    break;
                case "key":
                    // An unknown key name makes Enum.Parse throw ArgumentException, which prints
                    // the usage line. GetKeyDown sees the key only in the frame that follows.
                    Engine.KeyDown(Enum.Parse<KeyCode>(words[1]));
                    Engine.Frame();
                    break;
                case "press":
                    Press(words[1], words.Length > 2 ? int.Parse(words[2]) : null, output);
                    break;
                case "show":
                    Show(output);
                    break;
                default:
                    output.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            // Only parse failures and missing words reach this handler. An exception that game
            // code throws inside a frame is logged by the engine's guard instead.
            output.WriteLine("usage: wait S | click X Y | drag X1 Y1 X2 Y2 | key Escape | press Type.Method [N] | show");
        }
    }

    /// <summary>A UI button: calls the public method on the scene's object of that type, within a frame.</summary>
    static void Press(string target, int? argument, TextWriter output)
    {
        // The first word names the type and the last names the method, so a target with no dot
        // uses the same word for both.
        string[] parts = target.Split('.');
        // Compares the runtime type's short name, without its namespace, and takes the first match
        // among active objects; prefabs and inactive objects are never searched.
        MonoBehaviour owner = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(b => b.GetType().Name == parts[0]);
        MethodInfo method = owner?.GetType().GetMethod(parts[parts.Length - 1], BindingFlags.Instance | BindingFlags.Public);
        if (method == null)
        {
            output.WriteLine("no button for " + target);
            return;
        }
        // Passed to Frame as input, so the call runs after the mouse handling and before Update,
        // as a UI click would. A method that throws, or that takes other parameters than those
        // given, is logged rather than reported as a usage error.
        Engine.Frame(() => method.Invoke(owner, argument == null ? null : new object[] { argument.Value }));
    }

    /// <summary>Each active object's name and position and what it shows.</summary>
    static void Show(TextWriter output)
    {
        // Gives one line per active object in load order, because each object has exactly one
        // Transform; children of an inactive object are inactive in the hierarchy and are skipped.
        foreach (Transform transform in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            GameObject gameObject = transform.gameObject;
            string line = string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.00}, {2:0.00})", gameObject.name, transform.position.x, transform.position.y);
            if (transform.localScale.x != 1)
            {
                line += string.Format(CultureInfo.InvariantCulture, " scale {0:0.00}", transform.localScale.x);
            }
            SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            if (spriteRenderer?.sprite != null)
            {
                line += " sprite " + spriteRenderer.sprite.name;
            }
            if (spriteRenderer != null && spriteRenderer.color.a < 1)
            {
                line += string.Format(CultureInfo.InvariantCulture, " alpha {0:0.00}", spriteRenderer.color.a);
            }
            Text text = gameObject.GetComponent<Text>();
            if (text != null)
            {
                line += " \"" + text.text + "\"";
            }
            Slider slider = gameObject.GetComponent<Slider>();
            if (slider != null)
            {
                line += string.Format(CultureInfo.InvariantCulture, " bar {0:0.0}/{1}", slider.value, slider.maxValue);
            }
            Button button = gameObject.GetComponent<Button>();
            if (button != null)
            {
                line += button.interactable ? " button on" : " button off";
            }
            output.WriteLine(line);
        }
    }
}
