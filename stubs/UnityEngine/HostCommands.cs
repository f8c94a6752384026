// The host's input commands, one a line, standing in for headset, gaze and pad:
//   wait <seconds> | enter|exit|down|up|click <path> | key <KeyCode> | look <pitch> <yaw>
//   tilt <x> | pause | resume | dump [path] | quit
// A path is a chain of names from a root ("Canvas/Panel/Button"); GameObject.Find's rules are the
// fallback. At the end of input the host quits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static partial class Host
    {
        static readonly List<GameObject> hovered = new List<GameObject>();
        static GameObject pressed;
        /// <summary>Called with the command ("enter", "click"...) and its target before the events are
        /// sent; the gaze input module of the VR stand-in follows the pointer through it.</summary>
        public static event Action<string, GameObject> PointerHook;
        /// <summary>Further commands by name (a device's or a system service's), called with the argument.</summary>
        public static readonly Dictionary<string, Action<string>> Commands = new Dictionary<string, Action<string>>();

        /// <summary>Reads commands until the end of input or quit, then quits.</summary>
        public static void Run(TextReader input)
        {
            string line;
            while (!QuitRequested && (line = input.ReadLine()) != null) Command(line);
            if (!QuitRequested) Quit();
        }

        /// <summary>Runs one command line; false once the app has quit.</summary>
        public static bool Command(string line)
        {
            string[] parts = line.Trim().Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#")) return !QuitRequested;
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "wait": Wait(Float(arg)); break;
                case "enter": case "exit": case "down": case "up": case "click":
                    GameObject target = At(arg) ?? GameObject.Find(arg);
                    if (target == null) Debug.LogWarning("no object at " + arg);
                    else Pointer(parts[0], target);
                    break;
                case "key":
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                    Frame();
                    break;
                case "look":
                    string[] a = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    Look(Float(a[0]), a.Length > 1 ? Float(a[1]) : 0f);
                    break;
                case "tilt": Input.acceleration = new Vector3(Float(arg), Input.acceleration.y, Input.acceleration.z); break;
                case "pause": Broadcast("OnApplicationPause", true); break;
                case "resume": Broadcast("OnApplicationPause", false); break;
                case "dump": Console.Write(Dump(arg)); break;
                case "quit": Quit(); break;
                default:
                    if (Commands.TryGetValue(parts[0], out Action<string> command)) command(arg);
                    else Debug.LogWarning("unknown command: " + line);
                    break;
            }
            return !QuitRequested;
        }

        static float Float(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        /// <summary>Raised by Look; plug-in stand-ins that follow the head (VR, gyro) subscribe.</summary>
        public static event Action HeadChanged;

        /// <summary>Turns the head: the main camera (and the VR stand-ins, through Head) follow.</summary>
        public static void Look(float pitch, float yaw)
        {
            Head = Quaternion.Euler(pitch, yaw, 0);
            Camera main = Camera.main;
            if (main != null) main.transform.localRotation = Head;
            // The Plugins stand-ins subscribe from their module initializer: run it even when no
            // plug-in type has been touched yet (a component that reaches a plug-in natively).
            try { System.Runtime.CompilerServices.RuntimeHelpers.RunModuleConstructor(Assembly.Load("Plugins").ManifestModule.ModuleHandle); } catch (Exception) { }
            HeadChanged?.Invoke();
        }

        /// <summary>Sends a pointer event as the EventSystem would: enter and exit along the hovered
        /// chain of parents, down/up/click to the first object up the chain that handles it.</summary>
        public static void Pointer(string kind, GameObject target)
        {
            PointerHook?.Invoke(kind, target);
            Camera cam = Camera.main;
            var hit = new RaycastResult { gameObject = target, worldPosition = target.transform.position, distance = cam != null ? Vector3.Distance(cam.transform.position, target.transform.position) : 1f };
            var data = new PointerEventData(EventSystem.current)
            {
                // The gaze meets the target at its position: the raycast and the screen point say so.
                pointerCurrentRaycast = hit,
                pointerPressRaycast = hit,
                position = cam != null ? (Vector2)cam.WorldToScreenPoint(target.transform.position) : Vector2.zero,
                pointerEnter = target,
                enterEventCamera = Camera.main,
                pressEventCamera = Camera.main,
                clickTime = Time.time,
            };
            switch (kind)
            {
                case "enter":
                    var chain = Chain(target);
                    foreach (GameObject old in hovered.ToArray())
                        if (!chain.Contains(old)) Send<IPointerExitHandler>(old, h => h.OnPointerExit(data));
                    foreach (GameObject g in chain)
                        if (!hovered.Contains(g)) Send<IPointerEnterHandler>(g, h => h.OnPointerEnter(data));
                    hovered.Clear(); hovered.AddRange(chain);
                    break;
                case "exit":
                    foreach (GameObject g in hovered.Contains(target) ? hovered.ToArray() : Chain(target).ToArray())
                        Send<IPointerExitHandler>(g, h => h.OnPointerExit(data));
                    hovered.Clear();
                    break;
                case "down":
                    data.pointerPress = pressed = SendUp<IPointerDownHandler>(target, h => h.OnPointerDown(data));
                    break;
                case "up":
                    SendUp<IPointerUpHandler>(pressed ?? target, h => h.OnPointerUp(data));
                    pressed = null;
                    break;
                case "click":
                    data.pointerPress = target;
                    SendUp<IPointerClickHandler>(target, h => h.OnPointerClick(data));
                    break;
            }
        }

        static List<GameObject> Chain(GameObject go)
        {
            var list = new List<GameObject>();
            for (Transform t = go.transform; t != null; t = t.parent) list.Add(t.gameObject);
            return list;
        }

        static bool Send<T>(GameObject go, Action<T> call) where T : class
        {
            bool any = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is T handler) || c.destroyed || (c is Behaviour b && !b.isActiveAndEnabled)) continue;
                any = true;
                try { call(handler); } catch (Exception e) { Debug.LogException(e); }
            }
            return any;
        }

        static GameObject SendUp<T>(GameObject go, Action<T> call) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                if (Send(t.gameObject, call)) return t.gameObject;
            return null;
        }

        static readonly string[] dumpMembers = { "text", "alpha", "sprite", "mainTexture", "fillAmount", "value", "isOn", "parametersText", "playing" };

        /// <summary>The active hierarchy below a path (all roots when empty): names, then each
        /// component with its text, alpha, image or texture (name and size), value and enabled flag.</summary>
        public static string Dump(string path = "")
        {
            var sb = new StringBuilder();
            if (string.IsNullOrEmpty(path)) foreach (GameObject r in roots.ToArray()) DumpTree(r, 0, sb);
            else
            {
                GameObject go = At(path) ?? GameObject.Find(path);
                if (go == null) sb.AppendLine("no object at " + path);
                else DumpTree(go, 0, sb);
            }
            return sb.ToString();
        }

        static void DumpTree(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeInHierarchy) return;
            sb.Append(' ', depth * 2).Append(go.name);
            if (go.transform.localScale != Vector3.one) sb.Append(" scale=").Append(go.transform.localScale);
            if (go.transform.localPosition.z != 0) sb.Append(" z=").Append(Show(go.transform.localPosition.z));
            foreach (Component c in go.components.Skip(1))
            {
                if (c.destroyed) continue;
                var info = new List<string>();
                Type t = c.GetType();
                foreach (string m in dumpMembers)
                {
                    object v = Member(t, m, c);
                    if (v == NoMember || v == null && m != "text" || m == "parametersText" && (string)v == "" || m == "fillAmount" && (float)v == 1f) continue;
                    info.Add(m + "=" + Show(v));
                }
                if (c is Renderer r && r.material.mainTexture != null) info.Add("mainTexture=" + Show(r.material.mainTexture));
                if (c is UnityEngine.UI.Graphic g && g.color != Color.white) info.Add("color=" + g.color);
                object enabled = Member(t, "enabled", c);
                if (enabled is bool e && !e) info.Add("off");
                sb.Append(" [").Append(t.Name).Append(info.Count > 0 ? " " + string.Join(" ", info) : "").Append(']');
            }
            sb.AppendLine();
            foreach (Transform child in go.transform.children.ToArray()) DumpTree(child.gameObject, depth + 1, sb);
        }

        static readonly object NoMember = new object();

        static object Member(Type t, string name, object target)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
            try
            {
                FieldInfo f = t.GetField(name, flags);
                if (f != null) return f.GetValue(target);
                PropertyInfo p = t.GetProperty(name, flags);
                if (p != null && p.GetIndexParameters().Length == 0) return p.GetValue(target);
            }
            catch (Exception) { }
            return NoMember;
        }

        static string Show(object v)
        {
            switch (v)
            {
                case null: return "null";
                case string s: return "\"" + s.Replace("\n", "\\n") + "\"";
                case float f: return f.ToString("0.###", CultureInfo.InvariantCulture);
                case Texture tex: return (object)tex == null || tex.destroyed ? "null" : tex.name + " " + tex.width + "x" + tex.height;
                case Sprite sp: return sp.destroyed ? "null" : sp.name;
                case Object o: return o.destroyed ? "null" : o.name;
                default: return Convert.ToString(v, CultureInfo.InvariantCulture);
            }
        }
    }
}
