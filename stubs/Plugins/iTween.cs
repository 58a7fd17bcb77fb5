// Stand-in of the iTween plug-in: ScaleTo and MoveTo really change the object over the frames of
// "time" (x, y, z, islocal, oncomplete, oncompletetarget from the Hashtable), then send oncomplete.
// Every ease type runs linearly.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInOutBack }

    private bool isScale, isLocal;
    private Vector3 from, to;
    private float time, elapsed;
    private string onComplete;
    private GameObject onCompleteTarget;

    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, true); }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, false); }

    private static void Launch(GameObject target, Hashtable args, bool isScale)
    {
        foreach (iTween running in target.GetComponentsInChildren<iTween>())
        {
            if (running.gameObject == target && running.isScale == isScale)
            {
                Destroy(running);
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.isScale = isScale;
        tween.isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
        tween.from = tween.Current;
        tween.to = new Vector3(Get(args, "x", tween.from.x), Get(args, "y", tween.from.y), Get(args, "z", tween.from.z));
        tween.time = Get(args, "time", 1f);
        // Keys not read here, such as position, scale, delay or oncompleteparams, are ignored in
        // this stub, whereas iTween honours them.
        tween.onComplete = args["oncomplete"] as string;
        tween.onCompleteTarget = args["oncompletetarget"] as GameObject ?? target;
    }

    private static float Get(Hashtable args, string key, float otherwise)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : otherwise;
    }

    private Vector3 Current
    {
        get { return isScale ? transform.localScale : (isLocal ? transform.localPosition : transform.position); }
        set
        {
            if (isScale)
            {
                transform.localScale = value;
            }
            else if (isLocal)
            {
                transform.localPosition = value;
            }
            else
            {
                transform.position = value;
            }
        }
    }

    private void Update()
    {
        elapsed += Time.deltaTime;
        Current = Vector3.Lerp(from, to, time <= 0f ? 1f : elapsed / time);
        if (elapsed >= time)
        {
            Destroy(this);
            if (!string.IsNullOrEmpty(onComplete) && onCompleteTarget != null)
            {
                onCompleteTarget.SendMessage(onComplete);
            }
        }
    }
}
