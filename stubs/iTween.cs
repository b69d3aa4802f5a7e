// Small working replacement for the iTween tween library, which no registry serves, written from its
// callers: MoveTo and ScaleTo with the keys the scripts pass, five easing curves and ping-pong looping.
// Like iTween it is a component on the moved object and runs on scaled time. "islocal" needs no
// reading here: the stand-in's transforms have no parents.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutBack, easeInBack, easeOutElastic, easeInBounce }
    public enum LoopType { pingPong }

    Hashtable args;
    bool scale;
    bool running;
    float elapsed;
    Vector3 from;
    Vector3 to;

    /// <summary>Pairs of key and value; the keys are read without regard to case.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, false);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, true);
    }

    static void Launch(GameObject target, Hashtable args, bool scale)
    {
        // A new tween replaces the one of its kind running on the object.
        target.components.RemoveAll(c => c is iTween tween && tween.scale == scale);
        iTween added = target.AddComponent<iTween>();
        added.args = args;
        added.scale = scale;
    }

    Vector3 Value
    {
        get { return scale ? transform.localScale : transform.localPosition; }
        set { if (scale) transform.localScale = value; else transform.localPosition = value; }
    }

    float Number(string key, float fallback)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float delay = Number("delay", 0);
        float time = Number("time", 1);
        if (elapsed < delay)
            return;
        if (!running)
        {
            // Read when the delay is over, so an axis not named keeps the value it has then.
            running = true;
            from = Value;
            to = new Vector3(Number("x", from.x), Number("y", from.y), Number("z", from.z));
        }
        float t = time > 0 ? (elapsed - delay) / time : 1;
        if (args.ContainsKey("looptype"))
        {
            t = 1 - Math.Abs(t % 2 - 1);
        }
        else if (t >= 1)
        {
            Value = to;
            gameObject.components.Remove(this);
            if (args["oncomplete"] is string message)
                (args["oncompletetarget"] as GameObject ?? gameObject).SendMessage(message);
            return;
        }
        float eased = Ease(args["easetype"] as EaseType? ?? EaseType.linear, t);
        Value = new Vector3(from.x + (to.x - from.x) * eased, from.y + (to.y - from.y) * eased, from.z + (to.z - from.z) * eased);
    }

    static float Ease(EaseType type, float t)
    {
        const float s = 1.70158f;
        switch (type)
        {
            case EaseType.easeOutBack:
                t -= 1;
                return t * t * ((s + 1) * t + s) + 1;
            case EaseType.easeInBack:
                return t * t * ((s + 1) * t - s);
            case EaseType.easeOutElastic:
                return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * 2 * Math.PI / 0.3) + 1);
            case EaseType.easeInBounce:
                return 1 - BounceOut(1 - t);
            default:
                return t;
        }
    }

    static float BounceOut(float t)
    {
        if (t < 1 / 2.75f)
            return 7.5625f * t * t;
        if (t < 2 / 2.75f)
            return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
        if (t < 2.5f / 2.75f)
            return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
        return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
    }
}
