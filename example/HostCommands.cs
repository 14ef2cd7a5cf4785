// The input a player gives (type into a field, press a button, wait) and what the screen shows.
// Shared by the host program and the tests. Only active objects can be typed into or pressed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using StandInServer;
using TELRINIA.UI.Prefaps;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// This class drives the running game as a player would. Run splits a command line and hands it
    /// to Set, Press, Wait, Screen, scene loading or Operator. Resolve turns text into an object, a
    /// component or a field value, and it only searches the active objects that Live lists. Wait
    /// and Until advance EngineHost one simulated frame at a time, with a real wait after each
    /// frame for replies.
    /// </summary>
    public class HostCommands
    {
        // Simulated frame length used by Wait and Until.
        public float FrameTime = 1f / 30f;
        // Real milliseconds given to network replies between two simulated frames (longer while a web request is out).
        public int IoWaitMs = 5;
        /// <summary>
        /// Both waits are real time. They lengthen how long a run takes but add nothing to
        /// simulated time.
        /// </summary>
        public int WebWaitMs = 200;

        /// <summary>
        /// Keep this text in step with the cases in Run and in Operator.
        /// </summary>
        public const string Help =
            "commands:\n" +
            "  set <object|Component.field> <text>       type text into an input field\n" +
            "  press <object|Component>[N] [method] [arg]  call the handler a button would (no method: click the Button)\n" +
            "  wait <seconds>                              let the game run\n" +
            "  show                                        print what the screen shows\n" +
            "  scene <name>                                open a scene of the host's table (TaiXiuAdmin: the operator's)\n" +
            "  server notice <text>                        the operator: a notice to everyone in the zone\n" +
            "  server credit|spins <user> <n> [message]    stars (with a message) or lucky-wheel spins to a player\n" +
            "  server room <user> <roomId> [password]      send a player to a lobby table (made if new)\n" +
            "  help, quit";

        // ---- input ----
        public void Set(string target, string text)
        {
            object o = Resolve(target);
            // An InputField, a TMP field or a Text is written in place. Text is included, so a
            // plain label can be set too.
            switch (o)
            {
                case InputField f: f.text = text; return;
                case TMPro.TMP_InputField f: f.text = text; return;
                case Text t: t.text = text; return;
            }
            // For any other resolved value, only an InputField on the same object is looked for. A
            // TMP field on that object is not.
            var go = o as GameObject ?? (o as Component)?.gameObject;
            InputField field = null;
            if (go == null || !go.TryGetComponent(out field))
            {
                throw new ArgumentException("'" + target + "' is no input field");
            }
            field.text = text;
        }

        // Calls the public handler method of a component on the target (object name or component type),
        // or clicks the target's Button when no method is given. Returns what the handler returns.
        public object Press(string target, string method = null, string arg = null)
        {
            object o = Resolve(target);
            var go = o as GameObject ?? (o as Component)?.gameObject;
            // The method name "onClick" counts as no method, so "press x onClick" also clicks the
            // Button.
            if (string.IsNullOrEmpty(method) || method == "onClick")
            {
                Button button = o as Button;
                if (button == null && (go == null || !go.TryGetComponent(out button)))
                {
                    throw new ArgumentException("'" + target + "' has no Button; name a method");
                }
                // The Button is either the target itself or a Button on its object. Invoke runs
                // the click listeners synchronously.
                button.onClick.Invoke();
                return null;
            }
            // A component target is searched first, then every component on its object, which
            // includes the target again. A GameObject target searches all its components in order,
            // so a method on a sibling component is found too.
            var comps = o is Component c ? new[] { c }.Concat(go.GetComponents<Component>()) : go.GetComponents<Component>();
            foreach (var comp in comps)
            {
                // Overloads with one parameter are preferred when an argument is given, and
                // parameterless ones when it is not. For example, "press Shop Buy 3" picks
                // Buy(int) before Buy(). The first component that has any candidate wins.
                var m = comp.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                    .Where(x => x.Name == method && x.GetParameters().Length <= 1)
                    .OrderBy(x => (x.GetParameters().Length == 1) == (arg != null) ? 0 : 1).FirstOrDefault();
                if (m != null)
                {
                    return Call(comp, m, arg);
                }
            }
            throw new ArgumentException("no public method " + method + " on '" + target + "'");
        }

        static object Call(Component comp, MethodInfo m, string arg)
        {
            var ps = m.GetParameters();
            // A parameterless method gets null args. With no argument text, a one-parameter method
            // gets its declared default if it has one; otherwise it gets Convert(null, type).
            object[] args = ps.Length == 0 ? null : new[] { arg == null && ps[0].HasDefaultValue ? ps[0].DefaultValue : Convert(arg, ps[0].ParameterType) };
            try
            {
                object r = m.Invoke(comp, args);
                // A returned IEnumerator is started as a coroutine on the component, so it runs
                // over later frames.
                if (r is IEnumerator e && comp is MonoBehaviour mb)
                {
                    mb.StartCoroutine(e);
                }
                return r;
            }
            catch (TargetInvocationException e)
            {
                // As Unity does with an exception in a UI handler: logged, the game goes on.
                Exception inner = e.InnerException ?? e;
                lock (EngineHost.Errors)
                {
                    EngineHost.Errors.Add(inner);
                }
                // The inner exception is both recorded in EngineHost.Errors and logged. Returning
                // null lets Run print nothing and carry on.
                Debug.LogException(inner);
                return null;
            }
        }

        /// <summary>
        /// Converts the argument text to the parameter type. Strings pass unchanged, objects and
        /// components are looked up with Resolve, enums are parsed by name ignoring case, and
        /// everything else goes through ChangeType. For a component type, a resolved value of that
        /// type is used as is; otherwise the component is fetched from the resolved object, giving
        /// null if there is none.
        /// </summary>
        static object Convert(string s, Type t)
        {
            if (t == typeof(string) || t == typeof(object))
            {
                return s;
            }
            if (t == typeof(GameObject))
            {
                return s == null ? null : Resolve(s) as GameObject ?? (Resolve(s) as Component)?.gameObject;
            }
            if (typeof(Component).IsAssignableFrom(t))
            {
                object o = s == null ? null : Resolve(s);
                return t.IsInstanceOfType(o) ? o : (o as GameObject ?? (o as Component)?.gameObject)?.GetComponent(t);
            }
            if (t.IsEnum)
            {
                return Enum.Parse(t, s, true);
            }
            // The invariant culture makes "1.5" parse with a dot whatever the machine's locale.
            return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }

        // ---- time ----
        // Steps the frame loop for the given simulated seconds, letting network replies in between frames.
        public void Wait(float seconds)
        {
            // The small subtraction keeps float rounding from adding a frame. With FrameTime 1/30,
            // "wait 1" gives ceil(30 - 0.0001) = 30 frames rather than 31, and "wait 0" still
            // steps one frame.
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4));
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        // Steps frames until cond holds; false if it still does not after maxSimSeconds.
        public bool Until(Func<bool> cond, float maxSimSeconds)
        {
            // cond is checked before each frame, so a condition that already holds costs no frame.
            // With maxSimSeconds 0, a false condition returns false without stepping at all.
            for (float t = 0; !cond(); t += FrameTime)
            {
                if (t >= maxSimSeconds)
                {
                    return false;
                }
                Frame();
            }
            return true;
        }

        void Frame()
        {
            EngineHost.Step(FrameTime);
            // Frame is one simulated step followed by a real pause. The pause is WebWaitMs while
            // EngineHost reports pending IO, and IoWaitMs otherwise.
            EngineHost.WaitIo(EngineHost.PendingIo > 0 ? WebWaitMs : IoWaitMs);
        }

        // ---- the screen ----
        // Texts, typed fields and set sprites of visible objects (path: content), then the open panels and dialogs.
        public string Screen()
        {
            var sb = new StringBuilder();
            sb.Append("scene: ").Append(SceneManager.GetActiveScene().name).Append('\n');
            foreach (var go in Live())
            {
                // Objects collapsed to zero scale on x or y, or lying outside an enclosing
                // RectMask2D, are left out. Inactive subtrees never reach this loop, because Live
                // prunes them.
                if (go.transform.lossyScale.x == 0 || go.transform.lossyScale.y == 0 || Clipped(go))
                {
                    continue;
                }
                // Each component adds at most one line, so an object with both an Image and a Text
                // gives two lines.
                foreach (var c in go.GetComponents<Component>())
                {
                    string line = null;
                    if (c is Text t && !string.IsNullOrWhiteSpace(t.text) && t.enabled)
                    {
                        line = t.text.Trim();
                    }
                    else if (c is TMPro.TMP_Text tm && !string.IsNullOrWhiteSpace(tm.text) && tm.enabled)
                    {
                        line = tm.text.Trim();
                    }
                    else if (c is InputField f && f.text != "")
                    {
                        // For a password field, the entry shows one star per character, so its
                        // length is visible but not its text.
                        line = "[input] " + (f.inputType == InputField.InputType.Password ? new string('*', f.text.Length) : f.text);
                    }
                    else if (c is Image img && img.enabled && img.sprite != null && img.sprite.name != "")
                    {
                        line = "[image] " + img.sprite.name;
                    }
                    if (line != null)
                    {
                        // Newlines inside a text become " / ", so each entry stays on one output
                        // line.
                        sb.Append(Path(go)).Append(": ").Append(line.Replace("\n", " / ")).Append('\n');
                    }
                }
            }
            sb.Append("open: ").Append(string.Join(", ", Open())).Append('\n');
            return sb.ToString();
        }

        // Outside the rect of a RectMask2D above it.
        static bool Clipped(GameObject go)
        {
            // Every ancestor is checked. Only the object's position point is tested against the
            // mask's rect, after converting that point to the mask's local space, not the object's
            // whole rect.
            for (var t = go.transform.parent; t != null; t = t.parent)
            {
                if (t.TryGetComponent(out RectMask2D m) && m.enabled
                    && !((RectTransform)t).rect.Contains(t.InverseTransformPoint(go.transform.position)))
                {
                    return true;
                }
            }
            return false;
        }

        // Panels the scene table closed at start that are open now, and shown dialogs / spinners.
        public static List<string> Open()
        {
            // The null check drops panels that have since been destroyed. activeInHierarchy means
            // a panel under a closed parent does not count as open.
            var open = Scenes.Panels.Where(p => p != null && p.activeInHierarchy).Select(p => p.name).ToList();
            open.AddRange(UnityEngine.Object.FindObjectsOfType<ModalDialog>().Select(d => d.name));
            // Loading and waiting overlays are reported by a fixed word, once for each instance
            // found.
            open.AddRange(UnityEngine.Object.FindObjectsOfType<ModalLoading>().Select(d => "Loading"));
            open.AddRange(UnityEngine.Object.FindObjectsOfType<Syrevia.Waiting>().Select(d => "Waiting"));
            return open;
        }

        // The text a target shows: a Text, TMP text or input field (by object name or owner.field).
        public static string TextOf(string target)
        {
            object o = Resolve(target);
            var go = o as GameObject ?? (o as Component)?.gameObject;
            if (o is GameObject)
            {
                // TryGetComponent: a placeholder would add what GetComponent asks for.
                o = go.TryGetComponent(out InputField f) ? f : go.TryGetComponent(out Text t) ? t : go.TryGetComponent(out TMPro.TMP_Text tm) ? tm : o;
            }
            switch (o)
            {
                case Text t: return t.text;
                case InputField f: return f.text;
                case TMPro.TMP_Text tm: return tm.text;
                default: throw new ArgumentException("'" + target + "' shows no text");
            }
        }

        // ---- finding things ----
        // Active scene objects in hierarchy order.
        public static List<GameObject> Live()
        {
            var list = new List<GameObject>();
            // Roots are the transforms without a parent. FindObjectsOfType skips inactive objects,
            // and Walk also prunes inactive subtrees. Within a root the order is depth first.
            foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
            {
                Walk(root, list);
            }
            return list;
        }

        static void Walk(Transform t, List<GameObject> list)
        {
            // Stopping here hides the whole subtree, so an active child under an inactive parent
            // is never listed.
            if (!t.gameObject.activeSelf)
            {
                return;
            }
            list.Add(t.gameObject);
            foreach (Transform child in t)
            {
                Walk(child, list);
            }
        }

        public static string Path(GameObject go)
        {
            // This builds the path from the root down, for example "Canvas/Friends/PanelHolder".
            string p = go.name;
            for (var t = go.transform.parent; t != null; t = t.parent)
            {
                p = t.name + "/" + p;
            }
            return p;
        }

        // "name", "a/b/name", "Type", "name[2]" (third match in hierarchy order; default the last,
        // i.e. the newest/topmost), or "owner.field" (the field's value: a component or object).
        public static object Resolve(string target)
        {
            int dot = target.LastIndexOf('.');
            // The last dot splits the owner from the field. A leading dot, or a target ending in
            // ')', skips the field form. If no owner or field matches, the whole text falls
            // through and is treated as a name.
            if (dot > 0 && !target.EndsWith(")"))
            {
                var owner = Matches(target.Substring(0, dot)).LastOrDefault();
                string field = target.Substring(dot + 1);
                if (owner != null)
                {
                    var go = owner as GameObject ?? ((Component)owner).gameObject;
                    // A component owner is searched alone. A GameObject owner is searched across
                    // all its components, and the first one declaring the field wins.
                    var comps = owner is Component oc ? new[] { oc } : go.GetComponents<Component>();
                    foreach (var c in comps)
                    {
                        var f = c.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                        if (f != null)
                        {
                            // A field holding null throws here rather than falling through to the
                            // name lookup.
                            return f.GetValue(c) ?? throw new ArgumentException(target + " is null");
                        }
                    }
                }
            }
            string name = target;
            int index = -1;
            int br = target.LastIndexOf('[');
            // Only an integer inside brackets is taken as an index. For example, "Tab[2]" gives
            // name "Tab" and index 2, and "Tab[-1]" gives index -1, which means the last match.
            // Text like "Tab[x]" is treated as a whole name.
            if (br > 0 && target.EndsWith("]") && int.TryParse(target.Substring(br + 1, target.Length - br - 2), out index))
            {
                name = target.Substring(0, br);
            }
            var all = Matches(name);
            if (all.Count == 0)
            {
                throw new ArgumentException("nothing active named '" + name + "'");
            }
            // An index past the end throws. Any negative index picks the last match.
            if (index >= all.Count)
            {
                throw new ArgumentException("only " + all.Count + " of '" + name + "'");
            }
            return index < 0 ? all[all.Count - 1] : all[index];
        }

        // Objects whose name or path ends with name, and components whose type is named so.
        static List<object> Matches(string name)
        {
            var list = new List<object>();
            foreach (var go in Live())
            {
                // The "/" prefix makes "b/name" match the path ".../b/name" but not ".../xb/name".
                if (go.name == name || (name.Contains('/') && ("/" + Path(go)).EndsWith("/" + name)))
                {
                    list.Add(go);
                    continue;
                }
                // If the object's name does not match, its first component whose short or full
                // type name matches stands in for the object, so each object adds at most one
                // entry.
                var c = go.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == name || x.GetType().FullName == name);
                if (c != null)
                {
                    list.Add(c);
                }
            }
            return list;
        }

        // ---- the operator ----
        // The server stand-in the host started; "server ..." lines call its methods.
        public GameServer Server;

        string Operator(string line)
        {
            // Splitting into at most four words keeps a credit message's spaces intact in a[3].
            string[] a = line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
            Account p;
            lock (Server.State.Sync)
            {
                // A player is looked up only when a third word exists, because notice needs no
                // player.
                p = a.Length > 2 ? Server.State.ByNameOrId(a[1]) : null;
            }
            // An empty selector reaches default and throws. For example, "credit bob" has too few
            // words, and a name that matches no player also throws.
            switch (a.Length > 1 && (p != null || a[0] == "notice") ? a[0] : "")
            {
                case "notice":
                    // The text after "notice", which is six characters long, is sent trimmed.
                    Server.Notice(line.Substring(6).Trim());
                    return "";
                case "credit":
                    Server.Credit(p, double.Parse(a[2], CultureInfo.InvariantCulture), a.Length > 3 ? a[3] : null);
                    return "";
                case "spins":
                    lock (Server.State.Sync)
                    {
                        // Spins are added under the state lock and pushed to the player after the
                        // lock is released.
                        p.Spins += int.Parse(a[2]);
                    }
                    Server.PushSpins(p);
                    return "";
                case "room":
                    int id = int.Parse(a[2]);
                    lock (Server.State.Sync)
                    {
                        // TryAdd leaves an existing room unchanged, so the password only applies
                        // when the room is new. The player is then sent with the given password,
                        // or null if there is none.
                        Server.LobbyRooms.TryAdd(id, ("Bàn " + id, a.Length > 3 ? a[3] : "", 0));
                    }
                    Server.SendToRoom(p, id, a.Length > 3 ? a[3] : null);
                    return "";
                default:
                    throw new ArgumentException("server notice <text> | credit|spins|room <existing user> ... (help lists them)");
            }
        }

        // ---- one typed line ----
        // Runs one command line (as Program reads them); returns what it prints.
        public string Run(string line)
        {
            // A null line is treated as empty. Only the first word is the command, and the rest
            // keeps its inner spaces.
            string[] w = (line ?? "").Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0)
            {
                return "";
            }
            string rest = w.Length > 1 ? w[1].Trim() : "";
            switch (w[0].ToLowerInvariant())
            {
                case "set":
                {
                    string[] a = rest.Split(' ', 2);
                    // The text is everything after the target, spaces included. A missing text
                    // clears the field.
                    Set(a[0], a.Length > 1 ? a[1] : "");
                    return "";
                }
                case "press":
                {
                    // The argument is everything after the method name.
                    string[] a = rest.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                    object r = Press(a[0], a.Length > 1 ? a[1] : null, a.Length > 2 ? a[2] : null);
                    // Null results and coroutines print nothing. Any other value prints followed
                    // by a newline.
                    return r == null || r is IEnumerator ? "" : r + "\n";
                }
                case "wait":
                    Wait(float.Parse(rest, CultureInfo.InvariantCulture));
                    return "";
                case "show":
                    return Screen();
                case "scene":
                    SceneManager.LoadScene(rest);
                    return "";
                case "server":
                    return Operator(rest);
                case "help":
                    return Help + "\n";
                default:
                    throw new ArgumentException("unknown command '" + w[0] + "' (help lists them)");
            }
        }
    }
}
