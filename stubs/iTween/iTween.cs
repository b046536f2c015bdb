// Stand-in for the iTween tweening library (the Unity "iTween" plugin), written from the game's
// calls only: Hash, MoveTo, ScaleTo, RotateTo, ShakePosition, PunchPosition, Pause and Resume.
// Each tween is an iTween component on the tweened object, advanced in Update by Time.deltaTime,
// in world space (scale: localScale). It removes itself when done, after placing the object
// exactly at the target and sending the "oncomplete" message.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutCirc, easeOutBack, easeOutExpo, easeOutQuad, easeInSine }
    public enum LoopType { none }

    private enum Kind { Move, Scale, Rotate, Shake, Punch }

    private Kind kind;
    private Hashtable args;
    private EaseType ease;
    private float duration, elapsed;            // elapsed starts at -delay
    private bool started, done, paused;
    private Vector3 from, to;                   // move / scale / rotate
    private Vector3[] points;                   // path: current position, then the nodes
    private Vector3 amount, origin, offset, lastSet; // shake / punch

    /// <summary>Builds a Hashtable from alternating key / value arguments.</summary>
    public static Hashtable Hash(params object[] pairs)
    {
        Hashtable h = new Hashtable();
        for (int i = 0; i + 1 < pairs.Length; i += 2) h[pairs[i]] = pairs[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }
    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        Launch(target, Kind.Move, Hash("position", position, "time", time));
    }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }
    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Launch(target, Kind.Scale, Hash("scale", scale, "time", time));
    }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, args); }
    public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, Kind.Shake, args); }
    public static void PunchPosition(GameObject target, Hashtable args) { Launch(target, Kind.Punch, args); }

    /// <summary>Freezes every tween on the object (delays included) until Resume.</summary>
    public static void Pause(GameObject target) { SetPaused(target, true); }
    public static void Resume(GameObject target) { SetPaused(target, false); }

    private static void SetPaused(GameObject target, bool value)
    {
        if (target == null) return;
        foreach (iTween t in target.GetComponents<iTween>()) t.paused = value;
    }

    private static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        if (target == null) return;
        if (args == null) args = new Hashtable();
        // A new tween of the same kind replaces an unfinished one (no completion for the old one).
        foreach (iTween old in target.GetComponents<iTween>())
            if (old.kind == kind && !old.done) { old.done = true; Destroy(old); }
        iTween t = target.AddComponent<iTween>();
        t.kind = kind;
        t.args = args;
        t.duration = Num(args, "time", 1f);
        t.elapsed = -Num(args, "delay", 0f);
        t.ease = args["easetype"] is EaseType ? (EaseType)args["easetype"] : EaseType.linear;
    }

    private static float Num(Hashtable h, string key, float fallback)
    {
        return h[key] != null ? Convert.ToSingle(h[key]) : fallback;
    }

    /// <summary>The Vector3 under key, else current with any of x / y / z replaced.</summary>
    private Vector3 Target(Vector3 current, string key)
    {
        if (args[key] is Vector3) return (Vector3)args[key];
        current.x = Num(args, "x", current.x);
        current.y = Num(args, "y", current.y);
        current.z = Num(args, "z", current.z);
        return current;
    }

    private void Update()
    {
        if (args == null) { Destroy(this); return; }    // copied along with a cloned object
        if (done || paused) return;
        elapsed += Time.deltaTime;
        if (elapsed < 0f) return;                       // still in the delay
        if (!started) Begin();
        if (duration <= 0f || elapsed >= duration) { Complete(); return; }
        Apply(Ease(ease, elapsed / duration), elapsed / duration);
    }

    private void Begin()
    {
        started = true;
        Transform tr = transform;
        switch (kind)
        {
            case Kind.Move:
                from = tr.position;
                if (args.ContainsKey("path"))
                {
                    Vector3[] nodes = args["path"] as Vector3[] ?? new Vector3[0];
                    points = new Vector3[nodes.Length + 1];
                    points[0] = from;
                    Array.Copy(nodes, 0, points, 1, nodes.Length);
                    to = points[nodes.Length];
                }
                else to = Target(from, "position");
                break;
            case Kind.Scale: from = tr.localScale; to = Target(from, "scale"); break;
            case Kind.Rotate: from = tr.eulerAngles; to = Target(from, "rotation"); break;
            default:
                amount = Target(Vector3.zero, "amount");
                origin = lastSet = tr.position;
                offset = Vector3.zero;
                break;
        }
    }

    /// <summary>e: eased progress (may overshoot for easeOutBack); t: linear progress.</summary>
    private void Apply(float e, float t)
    {
        Transform tr = transform;
        switch (kind)
        {
            case Kind.Move: tr.position = points != null ? AlongPath(e) : from + (to - from) * e; break;
            case Kind.Scale: tr.localScale = from + (to - from) * e; break;
            case Kind.Rotate:
                tr.eulerAngles = new Vector3(from.x + Turn(from.x, to.x) * e,
                    from.y + Turn(from.y, to.y) * e, from.z + Turn(from.z, to.z) * e);
                break;
            default:
                // Deterministic wobble that fades to zero (leaves UnityEngine.Random untouched).
                float wave = kind == Kind.Shake ? Mathf.Sin(elapsed * 2f * Mathf.PI * 25f)
                                                : Mathf.Sin(t * 3f * Mathf.PI);
                SetOffset(amount * (wave * (1f - t)));
                break;
        }
    }

    /// <summary>Shake / punch move the object by an offset on top of any other motion.</summary>
    private void SetOffset(Vector3 newOffset)
    {
        Vector3 p = transform.position;
        origin = p == lastSet ? origin : p - offset;    // someone else moved it: keep their move
        offset = newOffset;
        lastSet = origin + offset;
        transform.position = lastSet;
    }

    /// <summary>Point at fraction e of the polyline's length.</summary>
    private Vector3 AlongPath(float e)
    {
        float total = 0f;
        for (int i = 1; i < points.Length; i++) total += Vector3.Distance(points[i - 1], points[i]);
        if (total <= 0f) return to;
        float d = Mathf.Clamp01(e) * total;
        for (int i = 1; i < points.Length; i++)
        {
            float len = Vector3.Distance(points[i - 1], points[i]);
            if (d <= len && len > 0f) return points[i - 1] + (points[i] - points[i - 1]) * (d / len);
            d -= len;
        }
        return to;
    }

    private void Complete()
    {
        Transform tr = transform;
        if (kind == Kind.Move) tr.position = to;
        else if (kind == Kind.Scale) tr.localScale = to;
        else if (kind == Kind.Rotate) tr.eulerAngles = to;
        else SetOffset(Vector3.zero);
        done = true;
        Destroy(this);

        string method = args["oncomplete"] as string;
        if (string.IsNullOrEmpty(method)) return;
        GameObject receiver = (args["oncompletetarget"] as GameObject) ?? gameObject;
        if (receiver == null) return;                   // destroyed receiver: nothing to call
        object param = args["oncompleteparams"];
        if (param != null) receiver.SendMessage(method, param);
        else receiver.SendMessage(method);
    }

    /// <summary>Shortest signed turn from a to b, in degrees.</summary>
    private static float Turn(float a, float b)
    {
        return (((b - a) % 360f) + 540f) % 360f - 180f;
    }

    private static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeOutCirc: t -= 1f; return (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
            case EaseType.easeOutBack: t -= 1f; return t * t * (2.70158f * t + 1.70158f) + 1f;
            case EaseType.easeOutExpo: return 1f - (float)Math.Pow(2.0, -10.0 * t);
            case EaseType.easeOutQuad: return t * (2f - t);
            case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
            default: return t;
        }
    }
}
