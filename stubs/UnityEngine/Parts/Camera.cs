// Stand-in for UnityEngine's Camera (perspective projection for Screen.width x Screen.height) and Physics (sphere colliders).
using System;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        float? fixedAspect;
        public float fieldOfView = 60, nearClipPlane = 0.3f;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public float aspect { get => fixedAspect ?? (float)Screen.width / Screen.height; set => fixedAspect = value; }

        public static Camera main
        {
            get
            {
                // Disabled cameras are not skipped here, while Unity's Camera.main gives the first
                // enabled camera tagged MainCamera.
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.CompareTag("MainCamera"))
                        return c;
                return null;
            }
        }

        float TanHalf => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float k = v.z * TanHalf;
            return new Vector3((v.x / (k * aspect) + 1) / 2, (v.y / k + 1) / 2, v.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        Vector3 Direction(Vector3 s)
        {
            float t = TanHalf;
            return new Vector3((2 * s.x / Screen.width - 1) * t * aspect, (2 * s.y / Screen.height - 1) * t, 1);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) => transform.position + transform.rotation * (Direction(s) * s.z);

        public Ray ScreenPointToRay(Vector3 s)
        {
            Vector3 d = transform.rotation * Direction(s);
            return new Ray(transform.position + d * nearClipPlane, d);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity)
        {
            hit = new RaycastHit();
            float best = maxDistance;
            bool found = false;
            foreach (SphereCollider c in Object.FindObjectsOfType<SphereCollider>())
            {
                if (!c.enabled)
                    continue;
                Vector3 s = c.transform.lossyScale;
                float r = c.radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                Vector3 oc = c.transform.TransformPoint(c.center) - ray.origin;
                float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r, disc = b * b - q;
                if (q < 0 || disc < 0)
                    continue;
                float t = b - (float)Math.Sqrt(disc);
                if (t >= 0 && t <= best)
                {
                    best = t;
                    found = true;
                    hit = new RaycastHit { collider = c };
                }
            }
            return found;
        }
    }
}
