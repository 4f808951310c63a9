// Stand-in for the Unity engine: uGUI (Canvas, CanvasGroup, Graphic, Image, Selectable, Button, layout components),
// UnityEvent, and UIRaycast, the player's hit test of UI rectangles (not Unity API).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour { }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    // Persistent calls (from prefabs: a target and "Method" or "Type.Method") run first, then the listeners added in code.
    public class UnityEvent
    {
        List<KeyValuePair<Object, string>> calls = new List<KeyValuePair<Object, string>>();
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            foreach (var c in calls.ToArray()) Run(c.Key, c.Value);
            foreach (var l in listeners.ToArray()) l();
        }

        static MethodInfo Method(Component c, string call)
        {
            int dot = call.LastIndexOf('.');
            if (dot >= 0 && c.GetType().Name != call.Substring(0, dot)) return null;
            return c.GetType().GetMethod(call.Substring(dot + 1), BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
        }
        internal static bool Has(Component c, string call) => Method(c, call) != null;

        // A target that is a GameObject stands for the nearest component above it with the method, looked up now.
        static void Run(Object target, string call)
        {
            if (!target) return;
            var c = target as Component;
            if (c == null)
                for (var t = ((GameObject)target).transform; t != null && c == null; t = t.parentT)
                    foreach (var k in t.go.comps) if (Has(k, call)) { c = k; break; }
            if (c == null) throw new MissingMethodException("No component on or above " + target.name + " has a public method " + call + "()");
            Method(c, call).Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal void AddPersistent(Object target, string call) { calls.Add(new KeyValuePair<Object, string>(target, call)); }
        // The copy Instantiate gives a clone: persistent calls aimed at the copied tree aim at the copy; listeners are not kept.
        internal UnityEvent Retarget(Dictionary<Object, Object> map)
        {
            var e = (UnityEvent)MemberwiseClone();
            e.calls = calls.ConvertAll(c => new KeyValuePair<Object, string>(c.Key != null && map.TryGetValue(c.Key, out var n) ? n : c.Key, c.Value));
            e.listeners = new List<UnityAction>();
            return e;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        Sprite over;
        public Sprite sprite { get; set; }
        // Reads back the sprite shown: the override when set, else the regular sprite.
        public Sprite overrideSprite { get { return over != null ? over : sprite; } set { over = value; } }
    }

    public class Selectable : UIBehaviour
    {
        Image target;
        public bool interactable { get; set; } = true;
        // The Image on the same object unless another was given.
        public Image image { get { return target != null ? target : GetComponent<Image>(); } set { target = value; } }
        public virtual bool IsInteractable() => interactable;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class LayoutElement : UIBehaviour
    {
        public float preferredHeight { get; set; } = -1f;
    }

    public class VerticalLayoutGroup : UIBehaviour
    {
        public float spacing { get; set; }
    }

    public static class UIRaycast
    {
        // The topmost (drawn last) active object with an enabled Image or Button whose screen rectangle holds the point.
        // A root Canvas covers the screen; a child's rectangle comes from its anchors inside its parent's, plus
        // anchoredPosition and sizeDelta.
        public static GameObject Hit(Vector2 screenPoint)
        {
            GameObject top = null;
            var screen = new Rect(0, 0, Screen.width, Screen.height);
            foreach (var root in Runtime.SceneRoots()) Visit(root, screen, false, screenPoint, ref top);
            return top;
        }

        // The screen rectangle Hit gives a UI object (a canvas on top is the whole screen).
        public static Rect ScreenRect(Transform t)
        {
            bool top = !(t.parent is RectTransform);
            Rect p = top ? new Rect(0, 0, Screen.width, Screen.height) : ScreenRect(t.parent);
            return t is RectTransform rt && !(top && t.GetComponent<Canvas>() != null) ? rt.In(p) : p;
        }

        static void Visit(GameObject g, Rect parent, bool inUI, Vector2 p, ref GameObject top)
        {
            if (!g.activeSelf) return;
            Rect r = parent;
            if (g.transform is RectTransform rt)
            {
                r = !inUI && g.GetComponent<Canvas>() != null ? parent : rt.In(parent);
                inUI = true;
                foreach (var c in g.comps)
                    if ((c is Image || c is Button) && ((Behaviour)c).enabled && r.Contains(p)) { top = g; break; }
            }
            foreach (var k in g.transform.kids.ToArray()) Visit(k.go, r, inUI, p, ref top);
        }
    }
}
