// Stand-in for UnityEngine's Canvas, CanvasGroup and RectTransformUtility (screen pixels = world x,y).
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }

    public static class RectTransformUtility
    {
        // No canvas projection: the rect's world x,y are read as screen pixels; cam is ignored.
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector3 p = rect.position;
            Rect r = rect.rect;
            return screenPoint.x >= p.x + r.xMin && screenPoint.x < p.x + r.xMax
                && screenPoint.y >= p.y + r.yMin && screenPoint.y < p.y + r.yMax;
        }
    }
}
