// Stand-in for the iTween asset (Pixelplacement), no engine here: each tween is an iTween component on its object, advanced in its Update.
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only seven of the asset's ease types exist here. Any other ease given by name falls back to
    /// easeOutExpo through ParseEnum in RetrieveArgs.
    /// </summary>
    public enum EaseType
    {
        easeOutQuad,
        easeInSine,
        easeOutSine,
        easeInOutSine,
        easeOutExpo,
        easeOutBack,
        linear
    }

    /// <summary>
    /// The asset also has a plain loop type that restarts from the beginning. Here a "loop" string
    /// parses to the none fallback, so such a tween runs once.
    /// </summary>
    public enum LoopType
    {
        none,
        pingPong
    }

    private delegate float EasingFunction(float start, float end, float value);

    private Hashtable tweenArguments;
    private string type;
    private string method;
    private string _name;
    private float time;
    private float delay;
    private EaseType easeType;
    private LoopType loopType;

    private EasingFunction ease;
    private Action apply;
    private float runningTime;
    private float percentage;
    private float delayLeft;
    private bool reverse;
    private bool started;
    private bool generated;
    private bool isRunning;
    private bool disposed;
    private GameObject owner;

    private float[] floats;
    private Color[] colors;
    private Vector3[] vector3s;

    public static Hashtable Hash(params object[] args)
    {
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        var table = new Hashtable(args.Length / 2);
        for (int i = 0; i < args.Length - 1; i += 2)
        {
            table.Add(args[i], args[i + 1]);
        }
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        if (!args.Contains("onupdate") || !args.Contains("from") || !args.Contains("to"))
        {
            Debug.LogError("iTween Error: ValueTo() requires an 'onupdate' callback function and a 'from' and 'to' property.");
            return;
        }
        args["type"] = "value";
        object from = args["from"];
        if (from is Color)
        {
            args["method"] = "color";
        }
        else if (from is float)
        {
            args["method"] = "float";
        }
        else
        {
            // The asset's ValueTo also tweens Vector2, Vector3 and Rect values.
            Debug.LogError("iTween Error: ValueTo() only works with float and Color values here.");
            return;
        }
        if (from.GetType() != args["to"].GetType())
        {
            Debug.LogError("iTween Error: ValueTo() requires that the 'from' and 'to' property types match.");
            return;
        }
        // Eased colour interpolation is barely visible, so ValueTo defaults to linear.
        if (!args.Contains("easetype"))
        {
            // The asset sets no such default for ValueTo, which eases with its general default,
            // easeOutExpo.
            args["easetype"] = EaseType.linear;
        }
        Launch(target, args);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        args["type"] = "scale";
        args["method"] = "to";
        Launch(target, args);
    }

    // Sets the object to the given scale now and tweens back to the scale it had.
    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        Vector3 original = target.transform.localScale;
        Vector3 from = TargetVector(args, "scale", original);
        args["scale"] = original;
        args.Remove("z");
        target.transform.localScale = from;
        args["type"] = "scale";
        args["method"] = "to";
        Launch(target, args);
    }

    public static void ShakeRotation(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        args["type"] = "shake";
        args["method"] = "rotation";
        Launch(target, args);
    }

    public static void StopByName(GameObject target, string name)
    {
        if (target == null)
        {
            return;
        }
        foreach (var item in target.GetComponents<iTween>())
        {
            if (item._name == name)
            {
                item.Dispose();
            }
        }
    }

    private static void Launch(GameObject target, Hashtable args)
    {
        if (target == null)
        {
            return;
        }
        var tween = target.AddComponent<iTween>();
        tween.RetrieveArgs(args);
    }

    // Keys in any case; ints and doubles become floats, as the asset does.
    private static Hashtable CleanArgs(Hashtable args)
    {
        var clean = new Hashtable(args.Count);
        foreach (DictionaryEntry item in args)
        {
            object value = item.Value;
            if (value is int i)
            {
                value = (float)i;
            }
            else if (value is double d)
            {
                value = (float)d;
            }
            clean[item.Key.ToString().ToLowerInvariant()] = value;
        }
        return clean;
    }

    private static Vector3 TargetVector(Hashtable args, string key, Vector3 current)
    {
        if (args.Contains(key))
        {
            return (Vector3)args[key];
        }
        Vector3 result = current;
        // Only a "z" key is read for a single axis. The asset's ScaleTo and ShakeRotation also
        // take "x" and "y" keys.
        if (args.Contains("z"))
        {
            result.z = (float)args["z"];
        }
        return result;
    }

    private void RetrieveArgs(Hashtable args)
    {
        owner = gameObject;
        tweenArguments = args;
        type = (string)args["type"];
        method = (string)args["method"];
        _name = args.Contains("name") ? (string)args["name"] : null;
        time = args.Contains("time") ? (float)args["time"] : 1f;
        delay = args.Contains("delay") ? (float)args["delay"] : 0f;
        easeType = args.Contains("easetype") ? ParseEnum(args["easetype"], EaseType.easeOutExpo) : EaseType.easeOutExpo;
        loopType = args.Contains("looptype") ? ParseEnum(args["looptype"], LoopType.none) : LoopType.none;
        ease = EasingFor(easeType);
        delayLeft = delay;
    }

    private static T ParseEnum<T>(object value, T fallback) where T : struct
    {
        if (value is T t)
        {
            return t;
        }
        if (value is string s && Enum.TryParse(s, true, out T parsed))
        {
            return parsed;
        }
        return fallback;
    }

    private void Update()
    {
        if (disposed)
        {
            return;
        }
        if (!started)
        {
            // The delay runs in the object's frames; the first frame after it starts the tween.
            if (delayLeft > 0)
            {
                delayLeft -= Time.deltaTime;
                return;
            }
            TweenStart();
            if (disposed)
            {
                return;
            }
        }
        if (!isRunning)
        {
            return;
        }
        bool unfinished = reverse ? percentage > 0 : percentage < 1;
        if (unfinished && time > 0)
        {
            TweenUpdate();
        }
        else
        {
            TweenComplete();
        }
    }

    // A tween waiting out a delay dies with its object's deactivation, as the asset's delay
    // coroutine does; a running one resumes when the object is active again.
    private void OnDisable()
    {
        if (!started && delayLeft > 0)
        {
            Dispose();
        }
    }

    private void TweenStart()
    {
        started = true;
        CallBack("onstart");
        if (disposed)
        {
            return;
        }
        if (!generated)
        {
            generated = true;
            ConflictCheck();
            if (disposed)
            {
                return;
            }
            GenerateTargets();
        }
        isRunning = true;
    }

    private void TweenUpdate()
    {
        apply();
        CallBack("onupdate");
        // The tween always advances by scaled Time.deltaTime. The asset's "ignoretimescale" and
        // "speed" arguments are not read here, so a timeScale of 0 freezes every tween.
        runningTime += Time.deltaTime;
        // A ping-pong's way back runs the percentage from 1 down to 0.
        percentage = reverse ? 1 - runningTime / time : runningTime / time;
    }

    private void TweenComplete()
    {
        isRunning = false;
        percentage = reverse ? 0 : 1;
        apply();
        if (type == "value")
        {
            CallBack("onupdate");
        }
        if (loopType == LoopType.none)
        {
            Dispose();
        }
        else
        {
            TweenLoop();
        }
        CallBack("oncomplete");
    }

    private void TweenLoop()
    {
        reverse = !reverse;
        runningTime = 0;
        // Each loop waits out the delay again and calls onstart again.
        delayLeft = delay;
        started = false;
    }

    private void Dispose()
    {
        if (disposed)
        {
            return;
        }
        disposed = true;
        isRunning = false;
        Destroy(this);
    }

    // A new tween of the same kind on the same object replaces a running one, unless it is the same
    // tween again (same arguments), in which case the new one is dropped. Value tweens never clash.
    private void ConflictCheck()
    {
        if (type == "value")
        {
            return;
        }
        foreach (var item in owner.GetComponents<iTween>())
        {
            if (item == this || item.disposed || !item.isRunning || item.type != type || item.method != method)
            {
                continue;
            }
            if (SameArguments(item.tweenArguments, tweenArguments))
            {
                Dispose();
                return;
            }
            item.Dispose();
        }
    }

    private static bool SameArguments(Hashtable a, Hashtable b)
    {
        if (a.Count != b.Count)
        {
            return false;
        }
        foreach (DictionaryEntry e in b)
        {
            if (!a.Contains(e.Key) || !Equals(a[e.Key], e.Value))
            {
                return false;
            }
        }
        return true;
    }

    private void GenerateTargets()
    {
        switch (type)
        {
            case "value":
                switch (method)
                {
                    case "float":
                        floats = new[] { (float)tweenArguments["from"], (float)tweenArguments["to"], 0f };
                        apply = ApplyFloatTargets;
                        break;
                    case "color":
                        colors = new[] { (Color)tweenArguments["from"], (Color)tweenArguments["to"], default(Color) };
                        apply = ApplyColorTargets;
                        break;
                }
                break;
            case "scale":
                Vector3 current = transform.localScale;
                vector3s = new[] { current, TargetVector(tweenArguments, "scale", current), Vector3.zero };
                apply = ApplyScaleToTargets;
                break;
            case "shake":
                vector3s = new[] { transform.localEulerAngles, TargetVector(tweenArguments, "amount", Vector3.zero), Vector3.zero };
                apply = ApplyShakeRotationTargets;
                break;
        }
    }

    private void ApplyFloatTargets()
    {
        floats[2] = percentage >= 1 ? floats[1] : ease(floats[0], floats[1], percentage);
        tweenArguments["onupdateparams"] = floats[2];
    }

    private void ApplyColorTargets()
    {
        if (percentage >= 1)
        {
            colors[2] = colors[1];
        }
        else
        {
            colors[2] = new Color(
                ease(colors[0].r, colors[1].r, percentage),
                ease(colors[0].g, colors[1].g, percentage),
                ease(colors[0].b, colors[1].b, percentage),
                ease(colors[0].a, colors[1].a, percentage));
        }
        tweenArguments["onupdateparams"] = colors[2];
    }

    private void ApplyScaleToTargets()
    {
        transform.localScale = percentage >= 1 ? vector3s[1] : EaseVector(vector3s[0], vector3s[1]);
    }

    // Random turns within the amount, shrinking to none as the shake ends, about the start rotation.
    private void ApplyShakeRotationTargets()
    {
        Vector3 a = vector3s[1] * Mathf.Clamp01(1 - percentage);
        vector3s[2] = new Vector3(Random.Range(-a.x, a.x), Random.Range(-a.y, a.y), Random.Range(-a.z, a.z));
        transform.localEulerAngles = vector3s[0] + vector3s[2];
    }

    private Vector3 EaseVector(Vector3 from, Vector3 to)
    {
        return new Vector3(ease(from.x, to.x, percentage), ease(from.y, to.y, percentage), ease(from.z, to.z, percentage));
    }

    // Messages go to the callback's target (the tween's object unless given), with its params; a
    // missing receiver or a destroyed target is fine.
    private void CallBack(string callbackType)
    {
        if (!tweenArguments.Contains(callbackType))
        {
            return;
        }
        GameObject target = owner;
        if (tweenArguments.Contains(callbackType + "target"))
        {
            target = tweenArguments[callbackType + "target"] as GameObject;
        }
        if (target == null)
        {
            return;
        }
        if (tweenArguments[callbackType] is string message)
        {
            target.SendMessage(message, tweenArguments[callbackType + "params"], SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            Debug.LogError("iTween Error: Callback method references must be passed as a String!");
            Dispose();
        }
    }

    private static EasingFunction EasingFor(EaseType t)
    {
        switch (t)
        {
            case EaseType.easeOutQuad: return EaseOutQuad;
            case EaseType.easeInSine: return EaseInSine;
            case EaseType.easeOutSine: return EaseOutSine;
            case EaseType.easeInOutSine: return EaseInOutSine;
            case EaseType.easeOutExpo: return EaseOutExpo;
            case EaseType.easeOutBack: return EaseOutBack;
            default: return Linear;
        }
    }

    private static float Linear(float start, float end, float value)
    {
        return Mathf.Lerp(start, end, value);
    }

    private static float EaseOutQuad(float start, float end, float value)
    {
        end -= start;
        return -end * value * (value - 2) + start;
    }

    private static float EaseInSine(float start, float end, float value)
    {
        end -= start;
        return -end * Mathf.Cos(value * (Mathf.PI * 0.5f)) + end + start;
    }

    private static float EaseOutSine(float start, float end, float value)
    {
        end -= start;
        return end * Mathf.Sin(value * (Mathf.PI * 0.5f)) + start;
    }

    private static float EaseInOutSine(float start, float end, float value)
    {
        end -= start;
        return -end * 0.5f * (Mathf.Cos(Mathf.PI * value) - 1) + start;
    }

    private static float EaseOutExpo(float start, float end, float value)
    {
        end -= start;
        return end * (-Mathf.Pow(2, -10 * value) + 1) + start;
    }

    private static float EaseOutBack(float start, float end, float value)
    {
        float s = 1.70158f;
        end -= start;
        value = value - 1;
        return end * (value * value * ((s + 1) * value + s) + 1) + start;
    }
}
