// The start's commands: key, call, wait, show, chat (a viewer's line through the IRC stand-in),
// purchase and datastream (a viewer's purchase and an extension's datastream event through the Muxy service stand-in).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using Muxy.GameLink;
using Newtonsoft.Json.Linq;
using TwitchIrc;
using wcbm;

namespace Example
{
    /// <summary>
    /// Turns one text line at a time into actions on the running game: controller presses,
    /// reflective calls on scene components, frame advancing, a text dump of the screen, viewer
    /// chat lines, purchases and datastream events. Building one also starts the chat server, so it
    /// listens before any command runs.
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// Maps a command word to the PlayerInput action and a direction. Only the four Navigate
        /// entries carry a non-zero vector; for example, "key Up" sends ("Navigate", (0, 1)).
        /// Backslash names a keyboard control path rather than an action.
        /// </summary>
        private static readonly Dictionary<string, (string action, Vector2 direction)> Keys = new Dictionary<string, (string, Vector2)>
        {
            ["Submit"] = ("Submit", Vector2.zero),
            ["Back"] = ("Back", Vector2.zero),
            ["Secondary"] = ("Secondary", Vector2.zero),
            ["Delete"] = ("Delete", Vector2.zero),
            ["LeftShoulder"] = ("LeftShoulder", Vector2.zero),
            ["RightShoulder"] = ("RightShoulder", Vector2.zero),
            ["East"] = ("EastButton", Vector2.zero),
            ["North"] = ("NorthButton", Vector2.zero),
            ["Up"] = ("Navigate", Vector2.up),
            ["Down"] = ("Navigate", Vector2.down),
            ["Left"] = ("Navigate", Vector2.left),
            ["Right"] = ("Navigate", Vector2.right),
            ["Backslash"] = ("<Keyboard>/backslash", Vector2.zero),
        };

        /// <summary>
        /// Receives the show text and the unknown-command messages; Program passes Console.Out.
        /// </summary>
        private readonly TextWriter output;

        public Commands(TextWriter output)
        {
            this.output = output;
            // Program builds Commands before Engine.Boot, so the chat server is up before the
            // first scene loads.
            StartChatServer();
        }

        /// <summary>The IRC stand-in, at the address of the chat connection's settings in the scene data (TwitchChatManager's ircConn).</summary>
        public static void StartChatServer()
        {
            // Reads Resources/Scenes/System.json under the application's base directory and takes
            // the first ircConn object found at any depth under a TwitchChatManager key. A missing
            // file throws here.
            JToken settings = JArray.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Scenes", "System.json")))
                .SelectTokens("$..TwitchChatManager.ircConn").FirstOrDefault();
            // With no match, no server is started and nothing is reported.
            if (settings != null) ChatServer.Start((string)settings["uri"], (int)settings["port"]);
        }

        public void Execute(string line)
        {
            // Empty entries are dropped, so runs of spaces act as one separator and rejoined text
            // gets single spaces. Tabs are not separators.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word starts with # do nothing.
            if (words.Length == 0 || words[0].StartsWith("#")) return;
            // A command missing its words indexes past the array and throws; Program's loop prints
            // the message after "!" and reads the next line.
            switch (words[0])
            {
                case "key":
                    Press(words[1]);
                    break;
                case "call":
                    Call(words[1], words.Skip(2).ToArray());
                    break;
                case "wait":
                    // Invariant culture makes "0.5" parse the same in every locale.
                    Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "show":
                    output.Write(Show());
                    break;
                case "chat":
                    // The second word is the user and the rest is the message, so "chat bob hi
                    // there" gives user "bob" and message "hi there".
                    Chat(words[1], string.Join(" ", words.Skip(2)));
                    break;
                case "purchase":
                    // Words after the SKU are ignored.
                    Purchase(words[1], words[2]);
                    break;
                case "datastream":
                    // Every word after the command is rejoined with single spaces into the JSON
                    // text.
                    Datastream(string.Join(" ", words.Skip(1)));
                    break;
                default:
                    output.WriteLine($"! unknown command '{words[0]}'");
                    break;
            }
        }

        /// <summary>A press on the controller: PlayerInput sends the action to the game, then two frames run.</summary>
        public void Press(string name)
        {
            // An unknown name throws before any input is sent.
            if (!Keys.TryGetValue(name, out var key)) throw new ArgumentException($"unknown key '{name}'");
            PlayerInput.SendAction(key.action, key.direction);
            Engine.Step();
            Engine.Step();
        }

        /// <summary>What a button, slider or animation event wired in a scene would call. Words past the last parameter join it when it is a string.</summary>
        public object Call(string target, string[] args)
        {
            // The split is at the last dot, so "wcbm.TitleScreen.Play" gives type
            // "wcbm.TitleScreen" and method "Play". A target with no dot makes Substring(0, -1)
            // throw.
            int dot = target.LastIndexOf('.');
            Type type = FindType(target.Substring(0, dot)) ?? throw new ArgumentException($"no type '{target.Substring(0, dot)}'");
            string methodName = target.Substring(dot + 1);
            Component component = FindComponent(type) ?? throw new ArgumentException($"no active {type.Name}");
            object[] values = null;
            // The candidates are public instance methods of that name whose required parameters
            // fit within the word count. The first one, in GetMethods order, whose words all
            // convert wins, and values keeps that successful conversion.
            MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .Where(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= args.Length)
                .FirstOrDefault(m => TryConvert(args, m.GetParameters(), out values))
                ?? throw new ArgumentException($"no public {type.Name}.{methodName} taking ({string.Join(", ", args)})");
            object result;
            try
            {
                // An exception thrown inside the method is logged instead of propagating. The
                // result is then null, and a frame still runs.
                result = method.Invoke(component, values);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                result = null;
            }
            // A call runs a single frame, where presses, chat lines and purchases run two.
            Engine.Step();
            return result;
        }

        /// <summary>A viewer's line in the Twitch channel of the chat connection's settings, through the IRC stand-in; then two frames run.</summary>
        public void Chat(string user, string message)
        {
            TwitchChatManager manager = UnityEngine.Object.FindObjectOfType<TwitchChatManager>(true) ?? throw new ArgumentException("no TwitchChatManager");
            // Reads the private ircConn field by reflection. Its public uri, port and channelName
            // fields are read by name as text, and port is parsed back to an int.
            object conn = typeof(TwitchChatManager).GetField("ircConn", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
            string Setting(string name) => conn.GetType().GetField(name).GetValue(conn).ToString();
            ChatViewer.Say(Setting("uri"), int.Parse(Setting("port")), Setting("channelName"), user, message);
            Engine.Step();
            Engine.Step();
        }

        /// <summary>A viewer's purchase of the SKU through the Muxy service stand-in, which hands it to the games signed in; then two frames run.</summary>
        public void Purchase(string user, string sku)
        {
            GameLinkServer.Purchase(user, sku);
            Engine.Step();
            Engine.Step();
        }

        /// <summary>An event of the game's extension on the Muxy datastream (its JSON: pollData or profileURL), handed to the games signed in; then two frames run.</summary>
        public void Datastream(string json)
        {
            GameLinkServer.PublishDatastream(json);
            Engine.Step();
            Engine.Step();
        }

        /// <summary>
        /// Builds a text snapshot made of the loaded scene names, the current layout, the hierarchy
        /// path of the selected object, and every non-empty TMP or legacy UI text with its path.
        /// Line breaks in a text become " / " so each text stays on one line.
        /// </summary>
        public static string Show()
        {
            var text = new System.Text.StringBuilder();
            text.AppendLine("Scenes: " + string.Join(", ", Engine.LoadedSceneNames));
            // Unity's implicit bool test treats a missing or destroyed manager, layout or
            // selection as absent.
            LayoutController layout = App.GameManager ? App.GameManager.CurrentSceneController?.CurrentLayout : null;
            text.AppendLine("Layout: " + (layout ? $"{layout.name} ({layout.GetType().Name})" : "none"));
            GameObject selected = EventSystem.current ? EventSystem.current.currentSelectedGameObject : null;
            text.AppendLine("Selected: " + (selected ? PathOf(selected.transform) : "none"));
            text.AppendLine("Text:");
            // GetComponentsInChildren without an argument skips inactive objects, so only texts on
            // active objects are listed.
            foreach (GameObject root in Engine.RootObjects)
                foreach (Component component in root.GetComponentsInChildren<Component>())
                {
                    string shown = component is TMP_Text tmp ? tmp.text : component is UnityEngine.UI.Text legacy ? legacy.text : null;
                    if (!string.IsNullOrEmpty(shown)) text.AppendLine($"  {PathOf(component.transform)}: {shown.Replace("\n", " / ")}");
                }
            return text.ToString();
        }

        /// <summary>
        /// Builds the path root-first, for example "Canvas/Menu/Play".
        /// </summary>
        private static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        private static Component FindComponent(Type type)
        {
            Component[] all = UnityEngine.Object.FindObjectsOfType(type).Cast<Component>().ToArray();
            // The order of preference is the first enabled Behaviour or non-Behaviour component on
            // an active object, then any instance on an active object, then FindObjectOfType
            // including inactive objects. The result is null when none exists.
            return all.FirstOrDefault(c => !(c is Behaviour b) || b.enabled) ?? all.FirstOrDefault()
                ?? (Component)UnityEngine.Object.FindObjectOfType(type, true);
        }

        /// <summary>Converts the words to the parameters; words past the last parameter join it when it is a string (a name with spaces).</summary>
        private static bool TryConvert(string[] args, ParameterInfo[] parameters, out object[] values)
        {
            values = null;
            // With extra words, only a final string parameter can take them. For (int round,
            // string name), the words ["2", "Big", "Joe"] become ["2", "Big Joe"]. Otherwise this
            // overload is rejected.
            if (args.Length > parameters.Length)
            {
                if (parameters.Length == 0 || parameters[^1].ParameterType != typeof(string)) return false;
                args = args.Take(parameters.Length - 1).Append(string.Join(" ", args.Skip(parameters.Length - 1))).ToArray();
            }
            try
            {
                // Parameters with no word take their declared default. Call has already required
                // enough words for every non-optional parameter, and optional parameters are
                // trailing.
                values = parameters.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
                return true;
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                values = null;
                return false;
            }
        }

        private static object Convert(string arg, Type type)
        {
            // A Component parameter takes a type name and resolves to the first object of that
            // type, inactive ones included.
            if (typeof(Component).IsAssignableFrom(type))
            {
                Type named = FindType(arg) ?? throw new ArgumentException($"no type '{arg}'");
                return UnityEngine.Object.FindObjectOfType(named, true) ?? throw new ArgumentException($"no {arg} in the loaded scenes");
            }
            // A GameObject parameter also takes a component type name and resolves to that
            // component's object.
            if (type == typeof(GameObject)) return ((Component)UnityEngine.Object.FindObjectOfType(FindType(arg), true)).gameObject;
            // Enum.Parse is case-sensitive and also accepts numeric text.
            if (type.IsEnum) return Enum.Parse(type, arg);
            if (type == typeof(string)) return arg;
            // Anything else goes through ChangeType with invariant culture; for example, "1.5"
            // becomes a float and "true" a bool.
            return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Searches the game's assembly and UnityEngine's, matching a full or short name. A short
        /// name shared by two types resolves to whichever GetTypes lists first.
        /// </summary>
        private static Type FindType(string name) =>
            new[] { typeof(App).Assembly, typeof(GameObject).Assembly }
                .SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.FullName == name || t.Name == name);
    }
}
