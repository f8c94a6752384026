// Small helpers for the scene builders: objects under a parent, UI objects, and the serialized
// wiring a scene would hold (button clicks and EventTrigger entries).
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Examples
{
    public static class SceneKit
    {
        /// <summary>A new object under the parent (a root when null) with the given components.</summary>
        public static GameObject Make(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name, components);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        public static T Add<T>(string name, Transform parent) where T : Component => Make(name, parent).AddComponent<T>();

        public static Text Text(string name, Transform parent, string text = "")
        {
            Text t = Add<Text>(name, parent);
            t.text = text;
            return t;
        }

        public static Button Button(string name, Transform parent, Action onClick)
        {
            Button b = Add<Button>(name, parent);
            if (onClick != null) b.onClick.AddListener(() => onClick());
            return b;
        }

        /// <summary>An EventTrigger entry, as wired in the inspector.</summary>
        public static void On(GameObject go, EventTriggerType type, Action call)
        {
            EventTrigger trigger = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
            var entry = new EventTrigger.Entry { eventID = type };
            entry.callback.AddListener(data => call());
            trigger.triggers.Add(entry);
        }

        /// <summary>Sets serialized fields (private ones too, of base classes too), as the inspector
        /// would: pairs of field name and value.</summary>
        public static T Set<T>(T target, params object[] pairs)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (int i = 0; i < pairs.Length; i += 2)
            {
                FieldInfo f = null;
                for (Type t = target.GetType(); f == null && t != null; t = t.BaseType) f = t.GetField((string)pairs[i], flags);
                (f ?? throw new MissingFieldException(target.GetType().Name, (string)pairs[i])).SetValue(target, pairs[i + 1]);
            }
            return target;
        }

        public static Camera MainCamera()
        {
            GameObject go = Make("Main Camera", null);
            go.tag = "MainCamera";
            return go.AddComponent<Camera>();
        }

        public static Sprite BlankSprite(string name, int width, int height) =>
            Sprite.Create(new Texture2D(width, height) { name = name }, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>Logs when its scene becomes active (stands in for a game's scene).</summary>
    public class SceneProbe : MonoBehaviour
    {
        void Start() { Debug.Log("scene " + gameObject.scene.name + " is active"); }
    }
}
