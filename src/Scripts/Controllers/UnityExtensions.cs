/*
 * Shorthand extensions for Unity objects. They cover child lookup that includes inactive objects,
 * sibling positions counted among active siblings only, RectTransform access and sizing,
 * destroying all children, and running an action after a delay in a coroutine on a given
 * behaviour.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace wcbm
{
    public static class UnityExtensions
    {
        public static bool TryGetComponentInChildren<T>(this Component component, out T result)
        {
            // Passing true includes inactive children. The search also covers the component's own
            // GameObject.
            result = component.GetComponentInChildren<T>(true);
            return result != null;
        }

        public static int GetSiblingIndex(this Component component) => component.transform.GetSiblingIndex();

        /// <summary>
        /// An object with no parent returns 0. An inactive object is not in the filtered list, so
        /// it returns -1.
        /// </summary>
        public static int GetActiveSiblingIndex(this Component component) =>
            component.transform.parent == null
                ? 0
                : component.transform.parent.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList().IndexOf(component.transform);

        public static int GetActiveChildCount(this Transform transform) => transform.Cast<Transform>().Count(t => t.gameObject.activeSelf);

        /// <summary>
        /// The cast throws InvalidCastException on a plain Transform, so this only suits UI
        /// objects.
        /// </summary>
        public static RectTransform GetRectTransform(this Component component) => (RectTransform)component.transform;

        public static RectTransform GetRectTransform(this GameObject gameObject) => (RectTransform)gameObject.transform;

        public static float GetHeight(this Component component) => component.GetRectTransform().rect.height;

        /// <summary>
        /// Sets sizeDelta, which equals the actual size only when the anchors do not stretch on
        /// that axis.
        /// </summary>
        public static void SetWidth(this RectTransform rectTransform, float width) =>
            rectTransform.sizeDelta = new Vector2(width, rectTransform.sizeDelta.y);

        public static void SetHeight(this RectTransform rectTransform, float height) =>
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);

        public static void SetActive(this Transform transform, bool value) => transform.gameObject.SetActive(value);

        public static void DestroyAllChildren(this Transform transform)
        {
            // The children are copied to a list before the loop. Destroy takes effect at the end
            // of the frame, so childCount does not drop right away.
            foreach (Transform child in transform.Cast<Transform>().ToList())
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// The coroutine belongs to the given behaviour, so deactivating its GameObject cancels the
        /// pending action. The delay uses scaled time.
        /// </summary>
        public static Coroutine InvokeDelayed(this MonoBehaviour behaviour, float delay, Action action) =>
            behaviour.StartCoroutine(InvokeAfter(delay, action));

        private static IEnumerator InvokeAfter(float delay, Action action)
        {
            yield return new WaitForSeconds(delay);
            // A null action just waits and does nothing.
            action?.Invoke();
        }
    }
}
