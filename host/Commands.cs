// The host's commands: what a person's taps, the physics and the operating system would deliver to
// the game, one line each (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Static dispatcher for host command lines; its only state is the `added` list, which Add
    /// fills and which FindTarget and Screen read, so objects made by `add` stay reachable by later
    /// `call` and `screen` lines.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// Objects made by `add`, in creation order; readers skip entries that compare equal to
        /// null, so a destroyed object drops out without being removed.
        /// </summary>
        static readonly List<GameObject> added = new List<GameObject>();

        /// <summary>
        /// What only an approved purchase hands out: the purchase-success callback and the
        /// revive-life count's setter.
        /// </summary>
        static readonly string[] refused = { "GameStateEnd.OnBuyReviveLifeSuccess", "GameInfo.set_ReviveLife" };

        /// <summary>
        /// Blank lines and lines holding only a comment fall out as zero words and return before
        /// anything is echoed.
        /// </summary>
        public static void Run(string line)
        {
            // Text after # is a comment.
            line = line.Split('#')[0];
            // A null separator array splits on any whitespace, and RemoveEmptyEntries drops the
            // gaps, so "tap   Play" gives the two words "tap" and "Play".
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;
            // The echo is the text before any #, trimmed; for example "tap Play  # start" prints
            // "> tap Play".
            Engine.Print("> " + line.Trim());
            // args leaves out the command word; a command that reads args[0] with no argument
            // throws IndexOutOfRangeException inside the lambda handed to Engine.Guard.
            string[] args = words.Skip(1).ToArray();
            switch (words[0])
            {
                case "wait":
                    // Invariant culture makes "0.5" mean half a second whatever the machine's
                    // locale is.
                    Engine.Guard(() => Wait(float.Parse(args[0], CultureInfo.InvariantCulture)));
                    break;
                case "call":
                    // The first argument is Type.Method, and the words after it are the method's
                    // arguments as text.
                    Engine.Guard(() => Call(args[0], args.Skip(1).ToArray()));
                    break;
                case "touch":
                    // An optional second word names the racer whose ball touches; without it Touch
                    // uses the player.
                    Engine.Guard(() => Touch(args[0], args.Length > 1 ? args[1] : null));
                    break;
                case "tap":
                    Engine.Guard(() => Tap(args[0]));
                    break;
                case "pause":
                case "resume":
                    // This case is not wrapped in Engine.Guard; it sends true for "pause" and
                    // false for "resume" to every MonoBehaviour found.
                    foreach (MonoBehaviour b in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
                        Engine.Send(b, "OnApplicationPause", words[0] == "pause");
                    break;
                case "screen":
                    // `screen` takes no arguments and is not run through Engine.Guard.
                    Screen();
                    break;
                case "add":
                    Engine.Guard(() => Add(args));
                    break;
                default:
                    // An unknown word is reported and the line is skipped; nothing is thrown.
                    Engine.Print("[host] unknown command: " + words[0]);
                    break;
            }
        }

        /// <summary>
        /// Runs frames at 60 a second.
        /// </summary>
        public static void Wait(float seconds)
        {
            // The frame count is seconds × 60 rounded, so 0.1 gives 6 frames and 0.005 gives
            // Math.Round(0.3) = 0, that is no frame; each frame advances time by 1/60 s.
            for (int i = 0; i < Math.Round(seconds * 60); i++)
                Engine.Step(1f / 60f);
        }

        /// <summary>
        /// A public type of the game's own, or with stubs also of the stand-ins (the editor's
        /// components that `add` drops on an object).
        /// </summary>
        static Type FindType(string name, bool stubs)
        {
            // The name is matched against Type.Name only, so namespaces are ignored and the first
            // visible match in GetTypes order wins; stubs adds UnityEngine's assembly to the
            // search.
            Type type = (stubs ? new[] { typeof(GameController).Assembly, typeof(GameObject).Assembly } : new[] { typeof(GameController).Assembly })
                .SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == name && t.IsVisible);
            if (type == null)
                throw new ArgumentException("no type " + name);
            return type;
        }

        /// <summary>
        /// The component a button's OnClick would name: one that `add` made first, then an active
        /// one, then an inactive one, then the type's singleton.
        /// </summary>
        static object FindTarget(Type type)
        {
            // Objects from `add` come before scene objects, and GetComponents(type) also returns
            // subclasses of type.
            IEnumerable<Component> all = added.Concat(Engine.Objects).Where(g => g != null).SelectMany(g => g.GetComponents(type));
            // For Player with an active AI and an active Player present, the first test picks the
            // exact Player; a subclass is taken only when no exact active match exists, and an
            // inactive one only when nothing is active.
            Component target = all.FirstOrDefault(c => c.GetType() == type && c.gameObject.activeInHierarchy)
                ?? all.FirstOrDefault(c => c.gameObject.activeInHierarchy) ?? all.FirstOrDefault();
            if (target != null)
                return target;
            // FlattenHierarchy also finds a static Instance property declared on a base class.
            PropertyInfo instance = type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            if (instance == null)
                throw new ArgumentException("no " + type.Name + " in the scene");
            return instance.GetValue(null);
        }

        /// <summary>
        /// Resolves Type.Method, picks an overload that matches the argument count, converts the
        /// texts, and prints any return value.
        /// </summary>
        static void Call(string what, string[] args)
        {
            // "GameController.Restart" splits into type "GameController" and method "Restart";
            // text without a dot gives -1 here, and the Substring below then throws
            // ArgumentOutOfRangeException.
            int dot = what.LastIndexOf('.');
            Type type = FindType(what.Substring(0, dot), false);
            string name = what.Substring(dot + 1);
            // Property setters are compiled as set_Name, so "call GameInfo.set_ReviveLife 5" is
            // rejected here, before any method lookup.
            if (refused.Contains(type.Name + "." + name))
                throw new ArgumentException(what + " is refused: only an approved purchase gives it");
            // Candidates are public methods or ones marked [ContextMenu]. A candidate needs at
            // least as many parameters as arguments and no more required parameters than
            // arguments. Methods whose given arguments all convert sort first, then those with
            // fewer string parameters. With Foo(int) and Foo(string), "3" picks Foo(int), while
            // "abc" fails Foo(int) and falls to Foo(string).
            MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
                .Where(m => m.Name == name && (m.IsPublic || m.IsDefined(typeof(ContextMenu))))
                .Where(m => m.GetParameters().Length >= args.Length && m.GetParameters().Count(p => !p.IsOptional) <= args.Length)
                .OrderBy(m => Fits(m, args) ? 0 : 1).ThenBy(m => m.GetParameters().Count(p => p.ParameterType == typeof(string))).FirstOrDefault();
            if (method == null)
                throw new ArgumentException(string.Format("no method {0} taking {1} argument(s)", what, args.Length));
            ParameterInfo[] ps = method.GetParameters();
            // Trailing parameters with no text take their declared default values.
            object[] values = ps.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            // Static methods get a null target. Instance methods run on FindTarget's component,
            // and an exception they throw comes back wrapped in TargetInvocationException.
            object result = method.Invoke(method.IsStatic ? null : FindTarget(type), values);
            if (method.ReturnType != typeof(void))
                Engine.Print("=> " + System.Convert.ToString(result, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Tests only the supplied arguments; optional parameters left to their defaults are not
        /// checked.
        /// </summary>
        static bool Fits(MethodInfo m, string[] args)
        {
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                for (int i = 0; i < args.Length; i++)
                    Convert(args[i], ps[i].ParameterType);
                return true;
            }
            catch (Exception)
            {
                // Any conversion exception, whether a format, cast, missing-object or short-vector
                // error, counts as not fitting.
                return false;
            }
        }

        /// <summary>
        /// Text to a parameter or field type: numbers, bools, strings, enum names, vectors as x,y,z,
        /// and objects by their name in the scene.
        /// </summary>
        public static object Convert(string text, Type type)
        {
            // "null" gives null only for reference types; for value types the text goes on to the
            // conversions below and usually fails there.
            if (text == "null" && !type.IsValueType)
                return null;
            if (type == typeof(string))
                return text;
            // Enum names match case-insensitively, and Enum.Parse also accepts numeric text.
            if (type.IsEnum)
                return Enum.Parse(type, text, true);
            if (type == typeof(Vector3))
            {
                // "1,2,3" becomes (1, 2, 3); fewer than three parts throws
                // IndexOutOfRangeException, and any parts past the third are ignored.
                float[] xyz = text.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                return new Vector3(xyz[0], xyz[1], xyz[2]);
            }
            if (typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                // Active objects come first; among objects of equal activity, Engine.Objects order
                // decides, since OrderBy keeps ties in order.
                GameObject go = Engine.Objects.OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault(g => g.name == text);
                if (go == null)
                    throw new ArgumentException("no object named " + text);
                // For a component type the result is whatever GetComponent returns on that object.
                return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
            }
            // Everything else goes through ChangeType, so "1.5" becomes a float and "true" a bool;
            // a type it cannot reach throws.
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The physics: a ball enters the trigger of the named active object (the player's ball,
        /// or the ball of the named racer).
        /// </summary>
        static void Touch(string name, string racer)
        {
            // Only an active object with exactly this name qualifies, and the first one found is
            // used.
            GameObject target = Engine.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
            if (target == null)
                throw new ArgumentException("no active object named " + name);
            // A named racer is looked up even when it is inactive, and First throws
            // InvalidOperationException if no object has that name.
            Player player = racer == null ? UnityEngine.Object.FindObjectOfType<Player>()
                : Engine.Objects.First(g => g.name == racer).GetComponent<Player>();
            // The collider sits on the racer's sphere child, where Scenes.BuildRacer puts it.
            Collider ball = player.sphere.GetComponent<Collider>();
            // ToList fixes the set of components before any send, so the loop does not depend on
            // handlers that add or remove components.
            foreach (MonoBehaviour b in target.GetComponents(typeof(MonoBehaviour)).Cast<MonoBehaviour>().ToList())
                Engine.Send(b, "OnTriggerEnter", ball);
        }

        /// <summary>
        /// A tap on the named active button: its scripts' OnClick.
        /// </summary>
        static void Tap(string name)
        {
            GameObject target = Engine.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
            if (target == null)
                throw new ArgumentException("no active object named " + name);
            // OnClick goes to every MonoBehaviour on the object, not only to a button script.
            foreach (MonoBehaviour b in target.GetComponents(typeof(MonoBehaviour)))
                Engine.Send(b, "OnClick");
        }

        /// <summary>
        /// Drops scripts on a new object as the editor does: empty references get placeholders and
        /// name=value sets a field; then the object wakes up.
        /// </summary>
        static void Add(string[] args)
        {
            // args[0] names the new object; each later word is either a type name or a field=value
            // pair.
            GameObject go = new GameObject(args[0]);
            // The object stays inactive while components are added and fields set, and is switched
            // on only once all of that is done.
            go.SetActive(false);
            foreach (string typeName in args.Where(a => !a.Contains('=')))
            {
                Type type = FindType(typeName, true);
                go.AddComponent(type);
            }
            // Placeholders go in before the name=value pairs, so explicit values replace them
            // rather than being overwritten.
            foreach (Component c in go.GetComponents(typeof(MonoBehaviour)))
                Placeholders.Fill(c);
            // Each pair goes to the first component that has a serialized field of that name; no
            // such component throws InvalidOperationException, and "a=b=c" sets a to "b".
            foreach (string[] pair in args.Where(a => a.Contains('=')).Select(a => a.Split('=')))
                Placeholders.Set(go.GetComponents(typeof(Component)).First(c => Engine.SerializedFields(c.GetType()).Any(f => f.Name == pair[0])), pair[0], pair[1]);
            added.Add(go);
            go.SetActive(true);
        }

        static void Screen()
        {
            // Canvas roots print each active child as its own screen at depth 0; other root UI
            // objects print themselves as the top of a tree.
            foreach (GameObject root in Engine.Objects.Where(g => g.transform.parent == null && g.activeInHierarchy))
            {
                if (root.GetComponent<Canvas>() != null)
                {
                    foreach (Transform screen in root.transform)
                        if (screen.gameObject.activeInHierarchy)
                            PrintTree(screen, 0);
                }
                else if (root.transform is RectTransform)
                    PrintTree(root.transform, 0);
            }
            // Objects from `add` are listed after the UI, including their inactive parts.
            foreach (GameObject go in added.Where(g => g != null))
                PrintAdded(go.transform, 0);

            GameController controller = UnityEngine.Object.FindObjectOfType<GameController>();
            GameInfo info = UnityEngine.Object.FindObjectOfType<GameInfo>();
            // The exact-type test leaves out subclasses of Player such as AI, so the reported
            // track is the player's.
            Player player = UnityEngine.Object.FindObjectsOfType<Player>().FirstOrDefault(p => p.GetType() == typeof(Player));
            // No GameController gives "-"; otherwise READY, then PLAYING, and END for any other
            // state.
            string state = controller == null ? "-" : controller.IsReady() ? "READY" : controller.IsPlaying() ? "PLAYING" : "END";
            // A missing GameInfo or Player reports 0 for score or track.
            Engine.Print(string.Format(CultureInfo.InvariantCulture, "[status] scene={0} state={1} mode={2} score={3} track={4}",
                Engine.ActiveScene, state, GameLogic.gameMode, info == null ? 0 : info.Score, player == null ? 0 : player.Track));
        }

        /// <summary>
        /// One line per active UI object: screens in brackets, labels with their text, images with
        /// their sprite, and plain panels and icons by name.
        /// </summary>
        static void PrintTree(Transform t, int depth)
        {
            // The first test that matches wins: a labelled text, then an image with a sprite, then
            // a bare object with only its Transform and no children. An object that matches none
            // prints nothing, but its children are still visited.
            Text text = t.GetComponent<Text>();
            string pad = new string(' ', depth * 2);
            if (depth == 0)
                Engine.Print(string.Format("{0}[{1}]{2}", pad, t.name, text != null && text.text != "" ? " \"" + text.text + "\"" : ""));
            else if (text != null && text.text != "")
                Engine.Print(string.Format("{0}{1}: \"{2}\"", pad, t.name, text.text));
            else if (t.GetComponent<Image>() != null && t.GetComponent<Image>().sprite != null)
                Engine.Print(string.Format("{0}{1}: [{2}]", pad, t.name, t.GetComponent<Image>().sprite.name));
            else if (t.gameObject.GetComponents(typeof(Component)).Length == 1 && t.childCount == 0)
                Engine.Print(pad + t.name);
            // Inactive children and everything under them are left out.
            foreach (Transform child in t)
                if (child.gameObject.activeInHierarchy)
                    PrintTree(child, depth + 1);
        }

        /// <summary>
        /// Unlike PrintTree, every child is printed whatever its state, and the object's own
        /// inactive flag is shown through activeSelf.
        /// </summary>
        static void PrintAdded(Transform t, int depth)
        {
            // Each depth level indents by two spaces.
            StringBuilder line = new StringBuilder(new string(' ', depth * 2));
            line.AppendFormat("[added] {0}{1} pos={2} rot={3} scale={4}", t.name, t.gameObject.activeSelf ? "" : " (inactive)",
                t.position, t.eulerAngles, t.localScale);
            Text text = t.GetComponent<Text>();
            if (text != null && text.text != "")
                line.AppendFormat(" text=\"{0}\"", text.text);
            MeshFilter filter = t.GetComponent<MeshFilter>();
            // The mesh is printed through its ToString.
            if (filter != null && filter.sharedMesh != null)
                line.Append(" mesh=" + filter.sharedMesh);
            Engine.Print(line.ToString());
            foreach (Transform child in t)
                PrintAdded(child, depth + 1);
        }
    }
}
