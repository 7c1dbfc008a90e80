/*
 * Drives the game through a line-based text protocol. Start writes the Device's settings into the
 * engine, boots the game and runs one step, so it must run before any Execute. Execute then splits
 * each line into a command and an argument. It feeds touches, key presses and pause changes to the
 * engine and advances it, usually by one step. Click finds its target among the active objects by
 * name or path suffix. DescribeScreen builds a text summary of panels, labels, player and
 * counters. All output goes to the TextWriter given to the constructor.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Dralavel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The host's commands, shared by the program and the tests: wait S, press, release, hold S,
    /// click NAME [N], key NAME, suspend, resume, screen, quit.
    /// </summary>
    public class Commands
    {
        readonly TextWriter output;

        public Commands(TextWriter output)
        {
            this.output = output;
        }

        /// <summary>Sets the device up, registers the scenes and loads Main.</summary>
        public void Start(Device device)
        {
            Engine.Reset();
            // Plain log messages print bare, and any other type gets a prefix, so a warning prints
            // as "[Warning] text".
            Engine.LogReceived += (type, message) => output.WriteLine(type == LogType.Log ? message : $"[{type}] {message}");
            Screen.width = device.Width;
            Screen.height = device.Height;
            Application.platform = RuntimePlatform.Android;
            Application.persistentDataPath = device.DataPath;
            Debug.isDebugBuild = device.DebugBuild;
            // Without a seed the random state is left as the engine has it.
            if (device.Seed.HasValue) UnityEngine.Random.InitState(device.Seed.Value);
            PreciseLocale.Region = device.Region;
            Scenes.GameStart.Boot();
            Engine.Step();
        }

        /// <summary>
        /// Float division keeps the half pixel: 1080x1920 gives (540, 960), and a width of 1081
        /// gives 540.5.
        /// </summary>
        Vector2 ScreenCentre => new Vector2(Screen.width / 2f, Screen.height / 2f);

        /// <summary>Runs one command line; false once the session should end.</summary>
        public bool Execute(string line)
        {
            // Splits into at most two parts, so "click Play 2" gives "click" and "Play 2". The
            // remainder can still begin with spaces, which is why it is trimmed again below.
            var parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are skipped, and the session goes on.
            if (parts.Length == 0 || parts[0].StartsWith("#")) return true;
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "wait":
                    // A bare "wait" runs one second, "wait 0.5" runs half a second, and "wait abc"
                    // reports usage without running anything.
                    if (!(Seconds(arg) is float wait)) return Usage("bad seconds: " + arg);
                    Engine.Run(wait);
                    break;
                // Each touch change is followed by a step, so the engine sees it before the next
                // command.
                case "press": Input.SetTouch(true, ScreenCentre); Engine.Step(); break;
                case "release": Input.SetTouch(false, ScreenCentre); Engine.Step(); break;
                // The touch stays down for the whole run, then is released and followed by one
                // more step.
                case "hold":
                    if (!(Seconds(arg) is float hold)) return Usage("bad seconds: " + arg);
                    Input.SetTouch(true, ScreenCentre);
                    Engine.Run(hold);
                    Input.SetTouch(false, ScreenCentre);
                    Engine.Step();
                    break;
                case "click": Click(arg); break;
                case "key":
                    // The match ignores case, so "key escape" finds KeyCode.Escape.
                    if (!Enum.TryParse(arg, true, out KeyCode key)) return Usage("unknown key: " + arg);
                    Input.PressKey(key);
                    Engine.Step();
                    break;
                case "suspend": Engine.SendApplicationPause(true); Engine.Step(); break;
                case "resume": Engine.SendApplicationPause(false); Engine.Step(); break;
                case "screen": output.Write(DescribeScreen()); break;
                // Returning false only ends the loop; the caller sends the quit message through
                // Quit.
                case "quit": return false;
                default: return Usage("unknown command: " + parts[0]);
            }
            return true;
        }

        /// <summary>
        /// Returns true, so a bad line reports usage but never ends the session.
        /// </summary>
        bool Usage(string what)
        {
            output.WriteLine($"{what} (wait S, press, release, hold S, click NAME [N], key NAME, suspend, resume, screen, quit)");
            return true;
        }

        public void Quit() => Engine.SendApplicationQuit();

        /// <summary>
        /// Uses the invariant culture, so the decimal mark is always "." whatever the machine's
        /// culture; an empty argument means 1 second.
        /// </summary>
        static float? Seconds(string arg) => arg == "" ? 1f : float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var s) ? s : null;

        /// <summary>A tap on the N-th (0 the first) active UI object of that name, or that ends with that path, that a touch reaches.</summary>
        void Click(string arg)
        {
            var name = arg;
            int index = 0;
            var last = arg.LastIndexOf(' ');
            // "Button 2" gives name "Button" and index 2. NumberStyles.None rejects signs, so
            // "Item -1" stays the whole name. A failed TryParse writes 0 into index, so a name
            // without a trailing number still picks the first match.
            if (last > 0 && int.TryParse(arg.Substring(last + 1), NumberStyles.None, CultureInfo.InvariantCulture, out index)) name = arg.Substring(0, last).Trim();
            // Matches an exact name or a path tail, so "Title/Play" finds an object whose path is
            // "Canvas/Title/Play".
            var named = Engine.ActiveObjects().Where(g => g.name == name || Path(g).EndsWith("/" + name)).ToList();
            if (named.Count == 0)
            {
                output.WriteLine($"no active object named {name}");
                return;
            }
            // The index counts only the reachable matches, in the order ActiveObjects returns
            // them.
            var reachable = named.Where(EventSystem.IsReachable).ToList();
            if (index >= reachable.Count)
            {
                // For example: "Play 1 is not reachable (1 of 3 are)".
                output.WriteLine($"{name} {index} is not reachable ({reachable.Count} of {named.Count} are)");
                return;
            }
            EventSystem.Click(reachable[index]);
            Engine.Step();
        }

        /// <summary>False under a zero scale, where nothing is drawn.</summary>
        static bool Shown(Transform t) => t == null || (t.localScale.x != 0f && t.localScale.y != 0f && Shown(t.parent));

        /// <summary>
        /// Joins names from the root down, for example "Canvas/Title/Play".
        /// </summary>
        static string Path(GameObject go) => go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;

        /// <summary>What is on the screen: active panels, visible texts, the player, level, score and coins.</summary>
        public static string DescribeScreen()
        {
            var text = new System.Text.StringBuilder();
            // Lists the type of every Panel whose IsActive is true, joined by commas.
            var panels = UnityEngine.Object.FindObjectsOfType<Panel>().Where(p => p.IsActive).Select(p => p.panelType.ToString());
            text.AppendLine("panels: " + string.Join(", ", panels));
            // Takes only enabled, non-empty labels that are not under a zero x or y scale anywhere
            // up their parent chain.
            foreach (var label in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text) && Shown(t.transform)))
                text.AppendLine($"text {label.name}: {label.text.Replace("\n", " ")}");
            var player = UnityEngine.Object.FindObjectOfType<PlayerProvider>();
            // The player line is left out when there is no PlayerProvider in the scene.
            if (player != null)
                text.AppendLine($"player: {player.MyState} {player.MyMode} at {player.MyWorldPos}");
            text.AppendLine($"level: {LevelManager.Instance.ShownCurrentLevel}");
            text.AppendLine($"score: {ScoreManager.Instance.CurrentScore} best: {ScoreManager.Instance.CurrentBestScore}");
            text.AppendLine($"coins: {MoneyManager.Instance.CurrentAmount}");
            return text.ToString();
        }
    }
}
