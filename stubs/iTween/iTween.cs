// Stand-in for the iTween tweening library: one component per tween, advanced in its Update.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutQuint, easeOutExpo, easeOutQuart, easeOutBounce, spring }

    // kind: 0 number (sent as a float), 2 Vector3 value; 3 MoveTo; 4 MoveBy
    int kind;
    Vector3 a, b, moved;
    float time = 1, delay, t;
    EaseType ease;
    bool pingpong, started, stopped;
    string onupdate, oncomplete;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            h[args[i]] = args[i + 1];
        }
        return h;
    }

    static iTween Add(GameObject go, Hashtable h, int kind)
    {
        var tw = go.AddComponent<iTween>();
        tw.kind = kind;
        if (h.Contains("time"))
        {
            tw.time = Convert.ToSingle(h["time"]);
        }
        if (h.Contains("delay"))
        {
            tw.delay = Convert.ToSingle(h["delay"]);
        }
        // A missing ease, or one that is not an EaseType, gives linear here, while iTween also
        // takes the ease's name as a string and defaults to easeOutExpo.
        tw.ease = h["easetype"] is EaseType e ? e : EaseType.linear;
        // Only pingpong repeats here, so iTween's loop type, which restarts the tween, ends like
        // none in this stub.
        tw.pingpong = string.Equals(h["looptype"]?.ToString(), "pingpong", StringComparison.OrdinalIgnoreCase);
        tw.onupdate = (string)h["onupdate"];
        tw.oncomplete = (string)h["oncomplete"];
        return tw;
    }

    static Vector3 Vec(object o)
    {
        return o is Vector3 v ? v : new Vector3(Convert.ToSingle(o), 0, 0);
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        object from = args["from"], to = args["to"];
        int kind = from is Vector3 || to is Vector3 ? 2 : 0;
        var tw = Add(target, args, kind);
        tw.a = Vec(from);
        tw.b = Vec(to);
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        // Only a Vector3 under "position" is read here, while iTween also takes x, y, z, a path
        // and local moves.
        Add(target, args, 3).b = (Vector3)args["position"];
    }

    public static void MoveBy(GameObject target, Hashtable args)
    {
        Func<string, float> f = k => args.Contains(k) ? Convert.ToSingle(args[k]) : 0;
        Add(target, args, 4).b = new Vector3(f("x"), f("y"), f("z"));
    }

    /// <summary>
    /// Walks straight segments between the points here, while iTween places the object on a smooth
    /// curve through them.
    /// </summary>
    public static void PutOnPath(GameObject target, Vector3[] path, float percent)
    {
        float len = 0;
        for (int i = 1; i < path.Length; i++)
        {
            len += Vector3.Distance(path[i - 1], path[i]);
        }
        float d = Mathf.Clamp01(percent) * len;
        Vector3 p = path[0];
        for (int i = 1; i < path.Length; i++)
        {
            float s = Vector3.Distance(path[i - 1], path[i]);
            if (d <= s || i == path.Length - 1)
            {
                p = s > 0 ? path[i - 1] + (path[i] - path[i - 1]) * Mathf.Min(d / s, 1) : path[i];
                break;
            }
            d -= s;
        }
        target.transform.position = p;
    }

    public static void Stop(GameObject target)
    {
        foreach (var tw in target.GetComponents<iTween>())
        {
            tw.stopped = true;
            Destroy(tw);
        }
    }

    /// <summary>
    /// Draws nothing here, while iTween draws the path as gizmo lines in the editor.
    /// </summary>
    public static void DrawPathGizmos(Vector3[] path, Color color)
    {
    }

    static float Ease(EaseType e, float p)
    {
        switch (e)
        {
            case EaseType.easeOutQuint: return 1 - (float)Math.Pow(1 - p, 5);
            case EaseType.easeOutQuart: return 1 - (float)Math.Pow(1 - p, 4);
            case EaseType.easeOutExpo: return 1 - (float)Math.Pow(2, -10 * p);
            case EaseType.spring: return 1 - (float)(Math.Cos(p * Math.PI * 3.5) * Math.Pow(1 - p, 3));
            case EaseType.easeOutBounce:
                const float k = 7.5625f, w = 2.75f;
                if (p < 1 / w)
                {
                    return k * p * p;
                }
                if (p < 2 / w)
                {
                    p -= 1.5f / w;
                    return k * p * p + 0.75f;
                }
                if (p < 2.5f / w)
                {
                    p -= 2.25f / w;
                    return k * p * p + 0.9375f;
                }
                p -= 2.625f / w;
                return k * p * p + 0.984375f;
        }
        return p;
    }

    void Update()
    {
        if (stopped)
        {
            return;
        }
        t += Time.deltaTime;
        if (t < delay)
        {
            return;
        }
        if (!started)
        {
            started = true;
            t -= delay;
            delay = 0;
            if (kind == 3)
            {
                a = transform.position;
            }
        }
        float p = time > 0 ? Mathf.Clamp01(t / time) : 1;
        Vector3 v = p >= 1 ? b : a + (b - a) * Ease(ease, p);
        if (kind == 3)
        {
            transform.position = v;
        }
        else if (kind == 4)
        {
            transform.localPosition += v - moved;
            moved = v;
        }
        else if (onupdate != null)
        {
            object val = kind == 2 ? v : (object)v.x;
            gameObject.SendMessage(onupdate, val, SendMessageOptions.DontRequireReceiver);
        }
        if (p < 1 || stopped)
        {
            return;
        }
        if (pingpong)
        {
            (a, b) = (b, a);
            t = time > 0 ? t % time : 0;
            return;
        }
        stopped = true;
        Destroy(this);
        if (oncomplete != null)
        {
            gameObject.SendMessage(oncomplete, null, SendMessageOptions.DontRequireReceiver);
        }
    }
}
