// Stand-in for UnityEngine's Transform and RectTransform (local position/rotation/scale composed through the parents).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform p;
        internal List<Transform> kids = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 position { get { return p == null ? lp : p.TransformPoint(lp); } set { lp = p == null ? value : p.InverseTransformPoint(value); } }
        public Quaternion rotation { get { return p == null ? lr : p.rotation * lr; } set { lr = p == null ? value : Quaternion.Inverse(p.rotation) * value; } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return p == null ? ls : Vector3.Scale(p.lossyScale, ls); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Transform parent { get { return p; } set { SetParent(value); } }
        public int childCount { get { return kids.Count; } }
        public Transform GetChild(int i) { return kids[i]; }

        public Vector3 TransformPoint(Vector3 v)
        {
            Vector3 l = lp + lr * Vector3.Scale(ls, v);
            return p == null ? l : p.TransformPoint(l);
        }

        public Vector3 InverseTransformPoint(Vector3 v)
        {
            Vector3 d = Quaternion.Inverse(lr) * ((p == null ? v : p.InverseTransformPoint(v)) - lp);
            return new Vector3(Div(d.x, ls.x), Div(d.y, ls.y), Div(d.z, ls.z));
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public void LookAt(Transform target) { LookAt(target.position); }

        public void LookAt(Vector3 target)
        {
            Vector3 d = target - position;
            if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d);
        }

        public void SetParent(Transform np, bool worldPositionStays = true)
        {
            for (Transform t = np; t != null; t = t.p) if (t == this) return;
            Vector3 wp = position, wl = lossyScale;
            Quaternion wr = rotation;
            Attach(np);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 s = np == null ? Vector3.one : np.lossyScale;
                ls = new Vector3(Div(wl.x, s.x), Div(wl.y, s.y), Div(wl.z, s.z));
            }
            Engine.Refresh(go);
        }

        internal void Attach(Transform np)
        {
            if (p != null) p.kids.Remove(this);
            p = np;
            if (np != null) np.kids.Add(this);
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.kids.Find(k => k.go.nm == part);
                if (t == null) return null;
            }
            return t;
        }

        public Transform FindChild(string n) { return Find(n); }
        /// <summary>
        /// A root gives 0 here and SetSiblingIndex leaves it in place, while in Unity a root's
        /// index is its place among the scene's root objects and can be changed.
        /// </summary>
        public int GetSiblingIndex() { return p == null ? 0 : p.kids.IndexOf(this); }

        public void SetSiblingIndex(int i)
        {
            if (p == null) return;
            p.kids.Remove(this);
            p.kids.Insert(Math.Max(0, Math.Min(i, p.kids.Count)), this);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get { return new Vector2(lp.x, lp.y); } set { lp = new Vector3(value.x, value.y, lp.z); } }
        /// <summary>
        /// Built from sizeDelta and pivot alone here, while Unity's rect also depends on the
        /// anchors, so the two agree only when the anchors meet at one point.
        /// </summary>
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
    }
}
