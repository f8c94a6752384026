// The host's scenes, prefabs and resources: scene builders registered by name and build index,
// asynchronous loads held at 0.9 until activation, Instantiate (a copy of the hierarchy with
// Unity's serialization rules and references inside the copy remapped), and Resources.Load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static partial class Host
    {
        /// <summary>
        /// Scenes are kept as builder delegates keyed by name. BeginSceneLoad queues a LoadOp, and
        /// StepSceneLoads moves only the head of that queue forward, so queued loads finish one at
        /// a time and in order. The head load activates once its progress reaches 0.9 and
        /// activation is allowed. Activate first drops non-persistent roots for a Single load, then
        /// runs the builder with Awake deferred. LoadResource caches what it returns in prefabs,
        /// trying registered builders before files. Clone copies the hierarchy into a map first and
        /// only then remaps references through it.
        /// </summary>
        class SceneEntry { public string name; public int index; public Action build; public bool bundleOnly; }
        class LoadOp { public SceneEntry scene; public LoadSceneMode mode; public AsyncOperation op; public bool sync; }

        static readonly Dictionary<string, SceneEntry> scenes = new Dictionary<string, SceneEntry>();
        static readonly List<LoadOp> loads = new List<LoadOp>();
        static readonly List<string> loadedScenes = new List<string>();
        static readonly HashSet<string> bundleScenesAvailable = new HashSet<string>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        /// <summary>Folder that Resources.Load reads files from (text, json, bytes, png, jpg).</summary>
        public static string ResourcesPath;
        /// <summary>Simulated seconds an asynchronous scene load takes to reach 0.9.</summary>
        public static float SceneLoadSeconds = 0.5f;

        static void ResetScenes()
        {
            loads.Clear(); loadedScenes.Clear(); bundleScenesAvailable.Clear(); prefabs.Clear();
            SceneManager.activeSceneName = null;
        }

        /// <summary>Registers a scene builder. A scene that only an asset bundle holds can be loaded
        /// once a bundle naming it is loaded (see <see cref="AvailableFromBundle"/>).</summary>
        public static void RegisterScene(string name, Action build, int buildIndex = -1, bool bundleOnly = false)
        {
            // A build index names one scene: the latest registration takes it.
            foreach (SceneEntry s in scenes.Values) if (buildIndex >= 0 && s.index == buildIndex) s.index = -1;
            scenes[name] = new SceneEntry { name = name, index = buildIndex, build = build, bundleOnly = bundleOnly };
        }

        public static void AvailableFromBundle(string sceneName, bool available)
        {
            if (available) bundleScenesAvailable.Add(sceneName); else bundleScenesAvailable.Remove(sceneName);
        }

        public static bool HasScene(string name) => scenes.ContainsKey(name);

        internal static string SceneName(int index) => scenes.Values.FirstOrDefault(s => s.index == index)?.name ?? ("#" + index);
        internal static bool IsSceneLoaded(string name) => name != null && loadedScenes.Contains(name);

        /// <summary>Opens the first scene at once, as the player does at launch.</summary>
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var e)) throw new ArgumentException("no scene registered as " + name);
            Activate(e, LoadSceneMode.Single);
        }

        internal static AsyncOperation BeginSceneLoad(string name, LoadSceneMode mode, bool sync)
        {
            if (name == null || !scenes.TryGetValue(name, out var e) || (e.bundleOnly && !bundleScenesAvailable.Contains(name)))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation();
            loads.Add(new LoadOp { scene = e, mode = mode, op = op, sync = sync });
            return op;
        }

        static void StepSceneLoads()
        {
            if (loads.Count == 0) return;
            LoadOp l = loads[0];
            if (l.sync) l.op.progressValue = 0.9f;
            else if (l.op.progressValue < 0.9f)
                l.op.progressValue = Math.Min(0.9f, l.op.progressValue + 0.9f * FrameStep / Math.Max(SceneLoadSeconds, FrameStep));
            if (l.op.progressValue >= 0.9f && l.op.allowSceneActivation)
            {
                loads.RemoveAt(0);
                Activate(l.scene, l.mode);
                l.op.Finish();
            }
        }

        static void Activate(SceneEntry e, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject r in roots.ToArray())
                    if (!r.keepOnLoad) DestroyNow(r);
                loadedScenes.Clear();
                Time.LevelLoaded();
                SceneManager.activeSceneName = e.name;
            }
            else if (SceneManager.activeSceneName == null) SceneManager.activeSceneName = e.name;
            loadedScenes.Add(e.name);
            string before = buildingScene;
            buildingScene = e.name;
            try
            {
                using (DeferAwake()) e.build();
            }
            finally { buildingScene = before; }
        }

        internal static bool UnloadScene(string name)
        {
            if (!IsSceneLoaded(name)) return false;
            foreach (GameObject r in roots.Where(x => x.sceneName == name).ToArray()) DestroyNow(r);
            loadedScenes.Remove(name);
            if (SceneManager.activeSceneName == name) SceneManager.activeSceneName = loadedScenes.FirstOrDefault();
            return true;
        }

        // ---------------------------------------------------------------- prefabs and resources

        /// <summary>Registers a prefab for Resources.Load: built once, as an asset, on first load.</summary>
        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabBuilders[path] = build; }

        /// <summary>Builds a prefab (an asset: no lifecycle, not in the scene).</summary>
        public static GameObject BuildPrefab(Func<GameObject> build)
        {
            using (AssetScope()) return build();
        }

        internal static Object LoadResource(string path, Type type)
        {
            if (prefabs.TryGetValue(path, out Object cached) && type.IsInstanceOfType(cached)) return cached;
            if (prefabBuilders.TryGetValue(path, out var build))
            {
                GameObject go = BuildPrefab(build);
                prefabs[path] = go;
                if (type.IsInstanceOfType(go)) return go;
                if (typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            }
            if (ResourcesPath == null || !Directory.Exists(ResourcesPath)) return null;
            string dir = Path.Combine(ResourcesPath, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
            if (file == null) return null;
            Object asset = AssetFromBytes(Path.GetFileNameWithoutExtension(file), Path.GetExtension(file), File.ReadAllBytes(file), type);
            if (asset != null) prefabs[path] = asset;
            return asset != null && type.IsInstanceOfType(asset) ? asset : null;
        }

        /// <summary>An asset from file bytes: an image gives a Texture2D (or a Sprite when asked), a .mat a blank Material, anything else a TextAsset.</summary>
        public static Object AssetFromBytes(string name, string extension, byte[] bytes, Type type)
        {
            string ext = extension.ToLowerInvariant();
            if (ext == ".png" || ext == ".jpg" || ext == ".jpeg")
            {
                var tex = new Texture2D(2, 2) { name = name };
                tex.LoadImage(bytes);
                if (type == typeof(Sprite)) return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                return tex;
            }
            if (ext == ".mat") return new Material((Shader)null) { name = name };
            return new TextAsset(bytes) { name = name };
        }

        // ---------------------------------------------------------------- Instantiate

        internal static Object Clone(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return original.CloneAsset();
            var map = new Dictionary<Object, Object>();
            GameObject copy;
            using (DeferAwake())
            {
                copy = CloneTree(src, map);
                foreach (var pair in map.ToArray()) if (pair.Value is Component c) RemapFields(c, map, 0);
                copy.name = src.name + "(Clone)";
            }
            return original is GameObject ? copy : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            go.activeSelfFlag = src.activeSelfFlag;
            go.layer = src.layer; go.tag = src.tag; go.isStatic = src.isStatic;
            map[src] = go;
            if (src.transform is RectTransform) go.AddComponent<RectTransform>();
            CopyFields(src.transform, go.transform);
            map[src.transform] = go.transform;
            foreach (Component comp in src.components.Skip(1).ToArray())
            {
                if (comp.destroyed) continue;
                var c = (Component)Activator.CreateInstance(comp.GetType(), true);
                c.gameObject = go;
                go.components.Add(c);
                CopyFields(comp, c);
                if (comp is Behaviour b) ((Behaviour)c).enabledFlag = b.enabledFlag;
                map[comp] = c;
                ComponentAdded(c);
            }
            foreach (Transform child in src.transform.children.ToArray())
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.SetParent(go.transform, false);
            }
            return go;
        }

        static bool IsEngineType(Type t) { string a = t.Assembly.GetName().Name; return a == "UnityEngine" || a == "Plugins"; }

        static IEnumerable<FieldInfo> CopiedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!IsEngineType(t) && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (t == typeof(Transform) && (f.Name == "parentTransform" || f.Name == "children")) continue;
                    yield return f;
                }
        }

        static void CopyFields(object src, object dst)
        {
            foreach (FieldInfo f in CopiedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), IsEngineType(f.DeclaringType), 0));
        }

        static object CopyValue(object v, bool engine, int depth)
        {
            if (v == null || v is Object || v is string || v.GetType().IsValueType || depth > 8) return v;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), engine, depth + 1), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object o in list) copy.Add(CopyValue(o, engine, depth + 1));
                return copy;
            }
            // A UnityEvent comes back as a new empty instance, so the copy has none of the
            // source's listeners; Unity's Instantiate keeps the persistent listeners set in the
            // Inspector.
            if (v is UnityEngine.Events.UnityEventBase) return Activator.CreateInstance(v.GetType());
            if (v.GetType().IsSerializable && v.GetType().GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(v.GetType());
                foreach (FieldInfo f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsNotSerialized && !f.IsInitOnly) f.SetValue(copy, CopyValue(f.GetValue(v), engine, depth + 1));
                return copy;
            }
            // In a script's copy, a public field of a non-serializable class type is set to null,
            // which overwrites whatever its initializer gave it; Unity leaves such a field with
            // its initializer value.
            return engine ? v : null;
        }

        static void RemapFields(object target, Dictionary<Object, Object> map, int depth)
        {
            if (depth > 8) return;
            for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.FieldType.IsPrimitive || f.FieldType == typeof(string) || f.IsInitOnly) continue;
                    if (t == typeof(Transform) && (f.Name == "parentTransform" || f.Name == "children")) continue;
                    if (t == typeof(Component) || t == typeof(GameObject)) continue;
                    object v = f.GetValue(target);
                    if (v is Object o) { if (map.TryGetValue(o, out Object m)) f.SetValue(target, m); }
                    else if (v is IList list && !(v is string))
                    {
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (list[i] is Object e && map.TryGetValue(e, out Object me)) list[i] = me;
                            else if (list[i] != null && !(list[i] is Object) && list[i].GetType().IsSerializable && !list[i].GetType().IsValueType) RemapFields(list[i], map, depth + 1);
                        }
                    }
                    else if (v != null && !(v is Delegate) && !v.GetType().IsValueType && v.GetType().IsSerializable && v.GetType().Assembly != typeof(object).Assembly)
                        RemapFields(v, map, depth + 1);
                }
        }
    }
}
