// Stand-in for the screen and the touches: a console player that reads commands (show, click, call, tap, set, wait, quit) and runs a frame after each.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class ConsolePlayer
    {
        public static List<Transform> layers;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static void Run(TextReader input)
        {
            bool echo = input != Console.In || Console.IsInputRedirected;
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (echo) Console.WriteLine("> " + line);
                if (line == "quit") break;
                Console.Write(Do(line));
                Console.Out.Flush();
            }
            // The player leaves the game: it loses focus, as when the phone switches away from it.
            foreach (var mb in EngineLoop.components.OfType<MonoBehaviour>().Where(m => m.isActiveAndEnabled).ToArray()) mb.Call("OnApplicationFocus", false);
        }

        public static string Do(string line)
        {
            var old = Console.Out;
            var sw = new StringWriter();
            Console.SetOut(sw);
            try
            {
                string[] w = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
                string arg = w.Length > 1 ? w[1].Trim() : "";
                try
                {
                    switch (w.Length == 0 ? "" : w[0])
                    {
                        case "show": Show(Unquote(arg)); break;
                        case "click": Click(Unquote(arg)); break;
                        case "call": Call(Tokens(arg)); break;
                        case "tap": Tap(Unquote(arg)); break;
                        case "set": Set(Tokens(arg)); break;
                        case "wait": EngineLoop.RunFor(float.Parse(arg, Inv)); break;
                        case "quit": return "";
                        default: Console.WriteLine("error: unknown command: " + line); break;
                    }
                }
                catch (Exception e) { Report("error: " + line, e); }
                try { EngineLoop.Frame(); }
                catch (Exception e) { Report("error in frame", e); }
            }
            finally { Console.SetOut(old); }
            return sw.ToString();
        }

        static void Report(string what, Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Console.WriteLine(what + ": " + e.GetType().Name + ": " + e.Message);
            foreach (var l in (e.StackTrace ?? "").Split('\n').Where(l => !l.Contains(" System.Reflection.")).Take(3)) Console.WriteLine("  " + l.Trim());
        }

        static void Show(string path)
        {
            IEnumerable<Transform> roots;
            if (path != "")
            {
                var go = Find(path, "object", g => true);
                if (go == null) return;
                roots = new[] { go.transform };
            }
            else roots = layers ?? (IEnumerable<Transform>)Live().Where(t => t.parent == null);
            var sb = new StringBuilder();
            foreach (var t in roots) if (t != null && t.gameObject.activeInHierarchy) Walk(t, 0, sb);
            Console.Write(sb.ToString());
        }

        static void Walk(Transform t, int depth, StringBuilder sb)
        {
            sb.Append(' ', depth * 2).Append(t.name);
            foreach (var c in t.GetComponents<Component>())
            {
                if (c is Text tx && tx.enabled && tx.text != "")
                {
                    string str = tx.text.Replace("\r", "").Replace("\n", " / ");
                    sb.Append(" \"").Append(str.Length > 50 ? str.Substring(0, 50) + "…" : str).Append('"');
                }
                else if (c is Selectable s)
                {
                    string state = s is Button ? "button"
                        : s is Toggle tg ? "toggle " + (tg.isOn ? "on" : "off")
                        : s is Slider sl ? string.Format(Inv, "slider {0} ({1}..{2})", sl.value, sl.minValue, sl.maxValue)
                        : s is InputField f ? "input \"" + f.text + "\"" : null;
                    if (state != null) sb.Append(" [").Append(state).Append(s.IsActive() ? "" : ", disabled").Append(']');
                }
            }
            sb.Append('\n');
            for (int i = 0; i < t.childCount; i++)
            {
                var ch = t.GetChild(i);
                if (ch.gameObject.activeSelf) Walk(ch, depth + 1, sb);
            }
        }

        static IEnumerable<Transform> Live()
        {
            return Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.activeInHierarchy);
        }

        static string PathOf(Transform t)
        {
            string p = t.name;
            for (var u = t.parent; u != null; u = u.parent) p = u.name + "/" + p;
            return p;
        }

        static T Get<T>(GameObject go) where T : class
        {
            return go.GetComponents<Component>().OfType<T>().FirstOrDefault();
        }

        // PATH matches the end of an active object's full path; "PATH#N" picks the Nth of several matches.
        static GameObject Find(string path, string what, Func<GameObject, bool> ok)
        {
            int n = 0, hash = path.LastIndexOf('#');
            if (hash > 0 && int.TryParse(path.Substring(hash + 1), out n)) path = path.Substring(0, hash);
            var hits = Live().Where(t => { var p = PathOf(t); return (p == path || p.EndsWith("/" + path)) && ok(t.gameObject); }).ToList();
            if (n > 0 && n <= hits.Count) return hits[n - 1].gameObject;
            if (hits.Count == 1 && n == 0) return hits[0].gameObject;
            Console.WriteLine(hits.Count == 0 || n > 0 ? "error: no active " + what + " at " + path
                : "error: " + path + " is ambiguous (add #1..#" + hits.Count + "): " + string.Join(", ", hits.Take(4).Select(PathOf)));
            return null;
        }

        static void Click(string path)
        {
            var go = Find(path, "Button or Toggle", g => Get<Button>(g) != null || Get<Toggle>(g) != null);
            if (go == null) return;
            Selectable s = Get<Button>(go) ?? (Selectable)Get<Toggle>(go);
            if (!s.IsActive()) Console.WriteLine("error: " + path + " is disabled");
            else if (s is Button b)
            {
                if (b.onClick.Count == 0) Console.WriteLine("note: no listener on " + path + " (the scene's wiring isn't written: use call)");
                b.onClick.Invoke();
            }
            else ((Toggle)s).isOn = !((Toggle)s).isOn;
        }

        static void Set(List<string> a)
        {
            if (a.Count < 2) { Console.WriteLine("error: set PATH VALUE"); return; }
            string value = string.Join(" ", a.Skip(1));
            var go = Find(a[0], "InputField, Slider or Toggle", g => Get<InputField>(g) != null || Get<Slider>(g) != null || Get<Toggle>(g) != null);
            if (go == null) return;
            Selectable s = Get<InputField>(go) ?? Get<Slider>(go) ?? (Selectable)Get<Toggle>(go);
            if (!s.IsActive()) Console.WriteLine("error: " + a[0] + " is disabled");
            else if (s is InputField f) f.text = value;
            else if (s is Slider sl) sl.value = float.Parse(value, Inv);
            else ((Toggle)s).isOn = bool.Parse(value);
        }

        /// <summary>
        /// A touch on a scene object is imitated by calling methods directly. For each of the
        /// object's scripts, this calls the first OnMouseDown found while walking its type up
        /// towards MonoBehaviour, then does the same for OnMouseUp. No collider or pointer is
        /// involved. Unity sends these only when a pointer presses and releases over the object's
        /// collider, and it also sends OnMouseUpAsButton, which is never called here.
        /// </summary>
        static void Tap(string path)
        {
            var go = Find(path, "object", g => true);
            if (go == null) return;
            var comps = go.GetComponents<Component>().OfType<MonoBehaviour>().ToList();
            foreach (var msg in new[] { "OnMouseDown", "OnMouseUp" })
                foreach (var c in comps)
                    for (var ty = c.GetType(); ty != null && ty != typeof(MonoBehaviour); ty = ty.BaseType)
                    {
                        var m = ty.GetMethod(msg, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                        if (m != null) { m.Invoke(c, null); break; }
                    }
        }

        static void Call(List<string> a)
        {
            int dot = a.Count == 0 ? -1 : a[0].LastIndexOf('.');
            if (dot <= 0) { Console.WriteLine("error: call Type.Method [args]"); return; }
            string tn = a[0].Substring(0, dot), mn = a[0].Substring(dot + 1);
            var args = a.Skip(1).ToArray();
            object target = Live().SelectMany(t => t.GetComponents<Component>())
                .FirstOrDefault(c => { for (var ty = c.GetType(); ty != null; ty = ty.BaseType) if (ty.Name == tn) return true; return false; });
            Type type = target?.GetType() ?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types).FirstOrDefault(x => x.Name == tn && x.GetMethods(BindingFlags.Public | BindingFlags.Static).Any(m => m.Name == mn));
            if (type == null) { Console.WriteLine("error: no active component " + tn); return; }
            var flags = BindingFlags.Public | (target != null ? BindingFlags.Instance : BindingFlags.Static);
            foreach (var m in type.GetMethods(flags).Where(m => m.Name == mn && m.GetParameters().Length == args.Length))
            {
                var ps = m.GetParameters();
                object[] vals = new object[args.Length];
                try { for (int i = 0; i < args.Length; i++) vals[i] = Parse(args[i], ps[i].ParameterType); }
                catch (Exception) { continue; }
                var r = m.Invoke(target, vals);
                if (m.ReturnType != typeof(void)) Console.WriteLine("=> " + Format(r));
                return;
            }
            Console.WriteLine("error: no public method " + tn + "." + mn + " taking " + (args.Length == 0 ? "no args" : string.Join(" ", args)));
        }

        static Type[] Types(Assembly a)
        {
            try { return a.GetTypes(); } catch (ReflectionTypeLoadException) { return Type.EmptyTypes; }
        }

        static object Parse(string s, Type t)
        {
            if (t == typeof(string)) return s;
            if (t.IsEnum) return Enum.Parse(t, s);
            return Convert.ChangeType(s, t, Inv);
        }

        static string Format(object r)
        {
            if (r == null) return "null";
            if (r is IEnumerable e && !(r is string)) return "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]";
            return Convert.ToString(r, Inv);
        }

        static string Unquote(string s)
        {
            return s.Length > 1 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s;
        }

        static List<string> Tokens(string s)
        {
            var res = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char ch in s)
            {
                if (ch == '"') { quoted = !quoted; any = true; }
                else if (char.IsWhiteSpace(ch) && !quoted) { if (any) res.Add(sb.ToString()); sb.Clear(); any = false; }
                else { sb.Append(ch); any = true; }
            }
            if (any) res.Add(sb.ToString());
            return res;
        }
    }
}
