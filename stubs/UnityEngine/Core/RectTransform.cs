// Stand-in for UnityEngine.RectTransform: every object's transform here, with plain layout values kept.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);

        public void SetSizeWithCurrentAnchors(Axis axis, float size) =>
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Vector3 p = position;
            Rect r = rect;
            fourCornersArray[0] = p + new Vector3(r.x, r.y);
            fourCornersArray[1] = p + new Vector3(r.x, r.y + r.height);
            fourCornersArray[2] = p + new Vector3(r.x + r.width, r.y + r.height);
            fourCornersArray[3] = p + new Vector3(r.x + r.width, r.y);
        }

        public enum Axis
        {
            Horizontal,
            Vertical
        }
    }
}
