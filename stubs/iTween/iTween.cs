// Stand-in for the iTween plug-in: Hash builds the argument table; MoveBy and RotateBy tween the object's
// transform by the given amounts (RotateBy in whole turns) with the named ease, delay and loop type.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private Vector3 amount, from;
    private bool rotate;
    private float time = 1, delay, elapsed;
    private string easeType = "easeOutExpo", loopType = "none";

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, false); }
    public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, true); }

    private static void Launch(GameObject target, Hashtable args, bool rotate)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.rotate = rotate;
        tween.amount = new Vector3(Number(args, "x"), Number(args, "y"), Number(args, "z")) * (rotate ? 360f : 1f);
        tween.from = rotate ? target.transform.eulerAngles : target.transform.position;
        if (args.ContainsKey("time")) tween.time = Number(args, "time");
        tween.delay = Number(args, "delay");
        if (args.ContainsKey("easeType")) tween.easeType = (string)args["easeType"];
        if (args.ContainsKey("loopType")) tween.loopType = (string)args["loopType"];
    }

    private static float Number(Hashtable args, string key)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : 0f;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = (elapsed - delay) / time;
        if (t < 0) return;
        float along;
        if (loopType == "pingPong") along = t % 2f <= 1f ? t % 2f : 2f - t % 2f;
        else if (loopType == "loop") along = t % 1f;
        else along = Math.Min(t, 1f);
        Vector3 value = from + amount * Ease(easeType, along);
        if (rotate) transform.eulerAngles = value;
        else transform.position = value;
        if (loopType == "none" && t >= 1f) Destroy(this);
    }

    private static float Ease(string type, float t)
    {
        switch (type)
        {
            case "easeInOutExpo":
                if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : (2f - (float)Math.Pow(2, -20 * t + 10)) / 2f;
            case "easeInOutBack":
                const float s = 1.70158f * 1.525f;
                return t < 0.5f
                    ? (float)(Math.Pow(2 * t, 2) * ((s + 1) * 2 * t - s)) / 2f
                    : (float)(Math.Pow(2 * t - 2, 2) * ((s + 1) * (2 * t - 2) + s) + 2) / 2f;
            case "easeOutExpo":
                return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
            // Only these three curves are built; any other ease name, such as easeInQuad, moves
            // linearly here, unlike iTween, which has a curve for each of its ease types.
            default:
                return t;
        }
    }
}
