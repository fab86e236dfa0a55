// The Unity player's part: loads a scene, runs frames, turns typed commands into input and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Runs the player from standard input, one command per line. Time in the scene moves only through
/// the Engine.Frame calls made here, each a fixed step of Dt, so a script of commands replays the
/// same frames whatever the wall-clock speed.
/// </summary>
public static class Program
{
    /// <summary>
    /// One frame at 60 frames per second. The wait command turns seconds into a count of these
    /// frames.
    /// </summary>
    const float Dt = 1f / 60f;
    /// <summary>
    /// Numbers are parsed and printed with the invariant culture, so "0.5" parses and distances
    /// print with a dot on any machine locale.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static void Main(string[] args)
    {
        // Sets a default only when the caller gave no PLAYERPREFS_FILE, so a caller can choose its
        // own file; otherwise it is player-prefs.txt in the temp folder.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")))
        {
            Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "player-prefs.txt"));
        }
        // The scene builders are registered before LoadScene, so the name passed as the first
        // argument (GameScene by default) can be one of them.
        GameScene.Register();
        // Other scenes named on the command line are registered here (the GarnoNo.Upgrade example: UpgradeExample.Register()).
        UpgradeExample.Register();
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "GameScene");

        string line;
        // Reads until end of input. Each line, with all its frames, is finished before the next
        // line is read.
        while ((line = Console.ReadLine()) != null)
        {
            Command(line);
        }
    }

    /// <summary>
    /// Blank lines and lines starting with # are skipped. Any exception from a command, such as a
    /// bad number, an unknown key or a missing word, is printed as a player error line, and reading
    /// goes on.
    /// </summary>
    public static void Command(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#"))
        {
            return;
        }
        try
        {
            // Splits into at most four words, so the last argument of send keeps its spaces: "send
            // Label SetText hello world" passes "hello world".
            Run(line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries));
        }
        catch (Exception e)
        {
            Console.WriteLine("player error: " + line + ": " + e.Message);
        }
    }

    static void Run(string[] words)
    {
        // Taps and drags start at the screen centre.
        var center = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        switch (words[0])
        {
            // Press and release each take one frame.
            case "tap":
                Mouse(center, true);
                Mouse(center, false);
                break;
            // Holds the button for 7 frames while moving right in sixths of dx, then releases at
            // the end point on an eighth frame. For dx 120 the held positions are centre+0, +20, …
            // +120.
            case "drag":
                float dx = float.Parse(words[1], Inv);
                for (int i = 0; i <= 6; i++)
                {
                    Mouse(center + new Vector3(dx * i / 6, 0, 0), true);
                }
                Mouse(center + new Vector3(dx, 0, 0), false);
                break;
            case "key":
                // The key name is case-insensitive ("space" or "Space"). One frame is run so the
                // press is seen.
                Input.PressKey(Enum.Parse<KeyCode>(words[1], true));
                Engine.Frame(Dt);
                break;
            case "wait":
                // Rounds seconds×60 to whole frames: 0.5 gives 30 frames, 0.01 gives 1 (0.6 rounds
                // up), and 0.005 gives none.
                for (int i = (int)Math.Round(double.Parse(words[1], Inv) * 60); i > 0; i--)
                {
                    Engine.Frame(Dt);
                }
                break;
            case "send":
                // The method word is required, and the argument is optional; without it Arg gets
                // null.
                Send(words[1], words[2], words.Length > 3 ? words[3] : null);
                break;
            case "show":
                // Prints the UI tree and the ball summary without running a frame.
                foreach (var root in Engine.Roots)
                {
                    Show(root, 0);
                }
                Console.WriteLine(BallLine());
                break;
            default:
                Console.WriteLine("player error: unknown command: " + words[0]);
                break;
        }
    }

    /// <summary>
    /// Each mouse sample gets its own frame so the engine sees every position and button state.
    /// </summary>
    static void Mouse(Vector3 pos, bool held)
    {
        Input.SetMouse(pos, held);
        Engine.Frame(Dt);
    }

    /// <summary>
    /// A target "Name#n" picks the n-th active object with that name, in depth-first order over all
    /// roots; without "#" it picks the first. When no such object exists, an error is printed and
    /// no frame runs. A non-number after "#" throws, and Command reports it.
    /// </summary>
    static void Send(string target, string method, string text)
    {
        var parts = target.Split('#');
        int nth = parts.Length > 1 ? int.Parse(parts[1]) : 1;
        var found = new List<GameObject>();
        foreach (var root in Engine.Roots)
        {
            Collect(root.transform, parts[0], found);
        }
        if (nth < 1 || nth > found.Count)
        {
            Console.WriteLine("player error: no active object " + target);
            return;
        }
        found[nth - 1].SendMessage(method, Arg(text));
        Engine.Frame(Dt);
    }

    /// <summary>
    /// Depth-first and pre-order. An inactive object ends the search below it, because its children
    /// are inactive in the hierarchy too.
    /// </summary>
    static void Collect(Transform t, string name, List<GameObject> found)
    {
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        if (t.name == name)
        {
            found.Add(t.gameObject);
        }
        foreach (Transform child in t)
        {
            Collect(child, name, found);
        }
    }

    /// <summary>
    /// Tries int, then float, then bool, and otherwise keeps the string: "3" gives int 3, "2.5"
    /// gives float 2.5, "1e3" gives float 1000, "True" gives bool. Null text fails all three and
    /// stays null.
    /// </summary>
    static object Arg(string s)
    {
        if (int.TryParse(s, NumberStyles.Integer, Inv, out int i))
        {
            return i;
        }
        if (float.TryParse(s, NumberStyles.Float, Inv, out float f))
        {
            return f;
        }
        return bool.TryParse(s, out bool b) ? b : s;
    }

    static void Show(GameObject go, int depth)
    {
        var group = go.GetComponent<CanvasGroup>();
        // Skips inactive objects, objects with any hide flags, and objects whose CanvasGroup alpha
        // is 0 or less, together with all their children.
        if (!go.activeInHierarchy || go.hideFlags != HideFlags.None || group != null && group.alpha <= 0)
        {
            return;
        }
        // Only UI objects are printed and indented. Plain-transform objects pass their depth
        // through unchanged, so their UI children are not indented further.
        if (go.transform is RectTransform)
        {
            string line = new string(' ', depth * 2) + go.name;
            var text = go.GetComponent<TMP_Text>();
            var toggle = go.GetComponent<Toggle>();
            var image = go.GetComponent<Image>();
            // Newlines are escaped so each object stays on one output line.
            line += text != null ? ": \"" + text.text.Replace("\n", "\\n") + "\"" : "";
            line += toggle != null ? (toggle.isOn ? " [on]" : " [off]") : "";
            // A fill amount is shown only for Filled images, with two decimals.
            line += image != null && image.type == Image.Type.Filled
                ? " fill " + image.fillAmount.ToString("0.00", Inv) : "";
            Console.WriteLine(line);
            depth++;
        }
        foreach (Transform child in go.transform)
        {
            Show(child.gameObject, depth);
        }
    }

    static string BallLine()
    {
        var ball = Object.FindObjectOfType<BallController>();
        // Without a ball or a GameManager the summary is just "no ball". Otherwise it is three
        // lines: position and next ring, colours, and skins.
        if (ball == null || Object.FindObjectOfType<GameManager>() == null)
        {
            return "no ball";
        }
        var bonus = GameManager.Instance.IsBonusInProgress;
        // During a bonus the next bonus ring is reported instead. The cast to Object gives both
        // branches of the conditional one type.
        var next = bonus ? (Object)NextBonusRing(ball, out var local) : NextRing(ball, out local);
        // For example "next bonus ring x=0.50 at 12.3 m", or "no ring ahead" when nothing lies
        // ahead.
        string ring = next == null ? "no ring ahead" : string.Format(Inv, "next {0}ring x={1:0.00} at {2:0.0} m", bonus ? "bonus " : "", local.x, local.z);
        return string.Format(Inv, "ball x={0:0.00} {1}\ncolours bg {2} ball {3} road {4}", GameManager.Instance.BallXPos, ring,
            Hex(Object.FindObjectOfType<Camera>().backgroundColor), Hex(ball.BallColor), Hex(GameManager.Instance.Settings.DefaultRoadMaterial.color))
            + "\nskins ball " + Object.FindObjectOfType<BallAnim>().GetComponent<MeshFilter>().sharedMesh?.name + " road " + GameManager.Instance.Settings.DefaultRoadMaterial.mainTexture?.name;
    }

    // The nearest active ring ahead of the ball. A ring's side offset on the road (local.x) is its
    // handler's local x (as BallXPos); its distance (local.z) is taken in the ball's frame on the path
    // (forward = along the road), ahead meaning z > 0.
    public static CirclePoolable NextRing(BallController ball, out Vector3 local)
    {
        CirclePoolable next = null;
        local = Vector3.zero;
        foreach (var c in Object.FindObjectsOfType<CirclePoolable>())
        {
            // The ring's position in the ball's local space, so z is the distance along the ball's
            // forward direction.
            var p = ball.transform.InverseTransformPoint(c.CircleRingHandler.transform.position);
            // Keeps the smallest positive z. On a tie the ring found first stays.
            if (p.z > 0 && (next == null || p.z < local.z))
            {
                next = c;
                local = new Vector3(c.CircleRingHandler.transform.localPosition.x, p.y, p.z);
            }
        }
        return next;
    }

    // The nearest bonus ring ahead whose sphere can still be collected, in the ball's frame.
    public static LevelUpRingPoolable NextBonusRing(BallController ball, out Vector3 local)
    {
        LevelUpRingPoolable next = null;
        local = Vector3.zero;
        foreach (var r in Object.FindObjectsOfType<LevelUpRingPoolable>())
        {
            var p = ball.transform.InverseTransformPoint(r.transform.position);
            // A ring whose sphere is no longer active is passed over even when it is the nearest.
            if (r.IsSphereActive() && p.z > 0 && (next == null || p.z < local.z))
            {
                next = r;
                local = p;
            }
        }
        return next;
    }

    static string Hex(Color c)
    {
        // Each 0–1 channel is scaled to 0–255 and rounded, and alpha is dropped: r 1, g 0.5, b 0
        // gives "#FF8000", because 127.5 rounds to the even 128.
        return string.Format("#{0:X2}{1:X2}{2:X2}", (int)Math.Round(c.r * 255), (int)Math.Round(c.g * 255), (int)Math.Round(c.b * 255));
    }
}
