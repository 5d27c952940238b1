// Stands in for iTween: MoveTo/RotateTo animate linearly in scaled time, then SendMessage onComplete.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeInQuad, easeOutQuad, easeInOutQuad, linear, spring, punch }

    bool rotate, local;
    float time, elapsed;
    Vector3 from, to;
    GameObject completeTarget;
    string onComplete;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable(StringComparer.OrdinalIgnoreCase);
        // An odd number of arguments silently drops the last one here, whereas iTween's Hash logs
        // an error and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, false); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, true); }

    static void Launch(GameObject target, Hashtable args, bool rotate)
    {
        iTween tw = target.AddComponent<iTween>();
        Transform t = target.transform;
        tw.rotate = rotate;
        tw.local = args.ContainsKey("islocal") && (bool)args["islocal"];
        tw.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tw.from = rotate ? (tw.local ? t.localEulerAngles : t.eulerAngles) : (tw.local ? t.localPosition : t.position);
        // No easetype entry is ever read in this stub, while iTween applies the one given.
        tw.to = new Vector3(Get(args, "x", tw.from.x), Get(args, "y", tw.from.y), Get(args, "z", tw.from.z));
        tw.completeTarget = args.ContainsKey("onCompleteTarget") ? (GameObject)args["onCompleteTarget"] : target;
        tw.onComplete = args["onComplete"] as string;
    }

    static float Get(Hashtable args, string key, float fallback) { return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback; }

    void Update()
    {
        elapsed += Time.deltaTime;
        float k = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        if (rotate)
        {
            Quaternion q = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), k);
            if (local) transform.localRotation = q; else transform.rotation = q;
        }
        else
        {
            Vector3 p = Vector3.Lerp(from, to, k);
            if (local) transform.localPosition = p; else transform.position = p;
        }
        if (k < 1f) return;
        Destroy(this);
        if (onComplete != null && completeTarget) completeTarget.SendMessage(onComplete);
    }
}
