// Stand-in for UnityEngine's coroutines and yield instructions, AsyncOperation, WWW (file:// URLs) and WWWForm.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float s;
        public WaitForSeconds(float seconds) { s = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress is only ever 0 or 1 here, where Unity reports intermediate fractions while an
        /// operation runs.
        /// </summary>
        public float progress { get { return isDone ? 1 : 0; } }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        enum W { Frame, Time, End, On, Op, Custom }
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal bool done;
        W kind;
        int frame;
        double until;
        object on;
        Coroutine child;
        List<Coroutine> waiters = new List<Coroutine>();

        internal bool Ready
        {
            get
            {
                switch (kind)
                {
                    case W.Frame: return Time.frameCount > frame;
                    case W.Time: return Engine.now + 1e-5 >= until;
                    case W.Op: return ((AsyncOperation)on).isDone;
                    case W.Custom: return !((CustomYieldInstruction)on).keepWaiting;
                    default: return false;
                }
            }
        }

        internal bool AtEnd { get { return kind == W.End && frame <= Time.frameCount; } }

        internal void Step()
        {
            object y;
            try
            {
                if (!root.MoveNext()) { Finish(); return; }
                y = root.Current;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Finish();
                return;
            }
            if (done) return;
            kind = W.Frame;
            frame = Time.frameCount;
            child = null;
            if (y is WaitForSeconds w) { kind = W.Time; until = Engine.now + w.s; }
            else if (y is WaitForEndOfFrame) { kind = W.End; frame = Engine.atEnd ? frame + 1 : frame; }
            else if (y is AsyncOperation op) { kind = W.Op; on = op; }
            else if (y is CustomYieldInstruction cy) { kind = W.Custom; on = cy; }
            else if (y is Coroutine c) Wait(c);
            else if (y is IEnumerator e && owner.go.activeInHierarchy)
            {
                child = new Coroutine { owner = owner, root = e };
                Engine.routines.Add(child);
                child.Step();
                Wait(child);
            }
        }

        void Wait(Coroutine c)
        {
            if (c.done) return;
            kind = W.On;
            c.waiters.Add(this);
        }

        void Finish()
        {
            if (done) return;
            Stop();
            foreach (Coroutine w in waiters) if (!w.done && w.kind == W.On) w.Step();
        }

        internal void Stop()
        {
            done = true;
            Engine.routines.Remove(this);
            if (child != null) child.Stop();
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        public string url { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }
        public bool isDone { get { return true; } }
        public override bool keepWaiting { get { return false; } }

        public WWW(string url)
        {
            this.url = url;
            if (!url.StartsWith("file://")) { error = "Cannot connect to destination host"; return; }
            string path = Uri.UnescapeDataString(url.Substring(7));
            try { bytes = File.ReadAllBytes(path); }
            catch (Exception) { error = "Couldn't open file " + path; }
        }

        public void Dispose() { }
    }

    public sealed class WWWForm
    {
        internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();
        public void AddField(string fieldName, string value) { fields[fieldName] = value; }
        public void AddField(string fieldName, int i) { fields[fieldName] = i.ToString(); }
        /// <summary>
        /// The fileName and mimeType arguments are ignored here, unlike Unity, which sends them
        /// with the multipart form.
        /// </summary>
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) { fields[fieldName] = contents; }
    }
}
