// The start: stands in for the Unity player. It starts at the Start scene, prints the screen,
// then reads one command a line (click, set, key, tap, swipe, wait, quit), runs frames and
// prints the screen after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Assets.Scripts;
using Assets.Scripts.Player;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Set before any scene is registered or loaded, so scene scripts see no network from
            // their first frame.
            if (args.Contains("--offline")) Application.internetReachability = NetworkReachability.NotReachable;
            Scenes.RegisterAll();
            EngineHost.LoadScene(Assets.Scripts.Common.Screens.Start);
            // The Start scene's scripts get one frame before the first screen is printed.
            EngineHost.Frame();
            Console.WriteLine(Screen());
            string line;
            // QuitRequested is tested before each read, so no further line is read once a handler
            // asks to quit.
            while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit") break;
                if (line.Trim().Length == 0) continue;
                Console.WriteLine("> " + line.Trim());
                Command(line);
                Console.WriteLine(Screen());
            }
        }

        /// <summary>Runs one typed command, with at least one frame.</summary>
        public static void Command(string line)
        {
            // Scenes are compared by name, so a command that reloads the current scene gets no
            // extra frame.
            var scene = EngineHost.SceneName;
            Run(line);
            // A scene loaded by the command starts its scripts on the next frame.
            if (EngineHost.SceneName != scene) EngineHost.Frame();
        }

        private static void Run(string line)
        {
            // Needs at least one word, which Main ensures by skipping blank lines.
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Runs of spaces collapse: "click   Play  Now" gives rest "Play Now".
            var rest = string.Join(" ", words.Skip(1));
            switch (words[0])
            {
                case "click":
                    Click(rest);
                    EngineHost.Frame();
                    break;
                case "set":
                    // Every word between the command and the last one names the control: "set
                    // Volume Slider 0.5" sets "Volume Slider" to "0.5".
                    Set(string.Join(" ", words.Skip(1).Take(words.Length - 2)), words.Last());
                    EngineHost.Frame();
                    break;
                case "key":
                    // Matched ignoring case, so "key space" holds KeyCode.Space; a name that is no
                    // KeyCode makes Enum.Parse throw.
                    EngineHost.HoldKey(Enum.Parse<KeyCode>(rest, true));
                    EngineHost.Frame();
                    break;
                case "tap":
                    Gesture(new Vector2(0, 0));
                    break;
                case "swipe":
                    var moves = new Dictionary<string, Vector2>
                    {
                        ["left"] = new Vector2(-500, 0), ["right"] = new Vector2(500, 0),
                        ["up"] = new Vector2(0, 500), ["down"] = new Vector2(0, -500)
                    };
                    // Any other direction is only logged, and this path runs no frame.
                    if (moves.TryGetValue(rest, out var move)) Gesture(move);
                    else EngineHost.Log("swipe left, right, up or down");
                    break;
                case "wait":
                    // Invariant culture, so "wait 1.5" reads the same under every system locale.
                    EngineHost.RunSeconds(float.Parse(rest, CultureInfo.InvariantCulture));
                    break;
                default:
                    EngineHost.Log($"unknown command '{words[0]}': click, set, key, tap, swipe, wait or quit");
                    EngineHost.Frame();
                    break;
            }
        }

        private static void Gesture(Vector2 move)
        {
            // Every gesture starts here: "swipe left" ends at (40, 960), and a tap starts and ends
            // at this point.
            var from = new Vector2(540, 960);
            EngineHost.Gesture(from, from + move);
            EngineHost.Frame();
            EngineHost.Frame();
        }

        /// <summary>
        /// Active objects only, in the order SceneRoots and GetComponentsInChildren give; that
        /// order sets Screen's listing and decides which match Click and Set take first.
        /// </summary>
        private static IEnumerable<Transform> Shown() =>
            EngineHost.SceneRoots()
                .SelectMany(g => g.GetComponentsInChildren<Transform>()).Where(t => t.gameObject.activeInHierarchy);

        /// <summary>
        /// A line break in the label becomes a space, so "Play Now" matches a label split over two
        /// lines; with no Text the label is empty.
        /// </summary>
        private static string LabelOf(Component c) =>
            (c.GetComponentsInChildren<Text>().FirstOrDefault()?.text ?? "").Replace("\n", " ");

        /// <summary>The active button of that object name or label.</summary>
        private static void Click(string name)
        {
            // The first active button whose object name or shown label equals the argument wins.
            var button = Shown().Select(t => t.GetComponent<Button>())
                .FirstOrDefault(b => b != null && (b.gameObject.name == name || LabelOf(b) == name));
            // Listeners run at once; Run adds the frame that lets their effects show.
            if (button == null) EngineHost.Log($"no button '{name}' on the screen");
            else if (!button.IsInteractable()) EngineHost.Log($"button '{name}' is not interactable");
            else button.onClick.Invoke();
        }

        private static void Set(string name, string value)
        {
            // Found by object name only; a Button or other Selectable that is no dropdown, slider
            // or toggle matches no case below and stays unchanged.
            var control = Shown().Where(t => t.gameObject.name == name).Select(t => t.GetComponent<Selectable>()).FirstOrDefault(s => s != null);
            switch (control)
            {
                case null:
                    EngineHost.Log($"no control '{name}' on the screen");
                    break;
                // This is checked before the type cases, so a disabled control is reported and not
                // changed.
                case Selectable s when !s.IsInteractable():
                    EngineHost.Log($"control '{name}' is not interactable");
                    break;
                case Dropdown d:
                    // Text is tried first, then a number: with options Easy and Hard, "Hard" and
                    // "1" both select 1; the number is not range-checked here.
                    var index = d.options.FindIndex(o => o.text == value);
                    if (index >= 0 || int.TryParse(value, out index)) d.value = index;
                    else EngineHost.Log($"'{value}' is not an option of '{name}'");
                    break;
                case Slider s:
                    s.value = float.Parse(value, CultureInfo.InvariantCulture);
                    break;
                case Toggle t:
                    // Case-sensitive: only "on" and "true" switch the toggle on; "On" or "yes"
                    // switch it off.
                    t.isOn = value == "on" || value == "true";
                    break;
            }
        }

        /// <summary>The scene name, every active text, button, image, toggle, dropdown and slider,
        /// and in the Game scene the run's state.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder($"== {EngineHost.SceneName} ==\n");
            if (EngineHost.SceneName == "Game" && GameManager.instance != null)
            {
                var gm = GameManager.instance;
                sb.AppendLine($"level {gm.Score.Level}, state {gm.State}, points {gm.Score.Points} (level {gm.Score.LevelPoints} of {gm.Score.CurrentLevelMaxPoint}), lives {gm.Score.Live}");
                var runner = GameObject.FindGameObjectWithTag(Assets.Scripts.Common.ItemTags.Player)?.GetComponent<PlayerController>();
                if (runner != null)
                    sb.AppendLine($"runner at {runner.transform.position}, heading {runner.CurrentDirection}, lane {runner._currentLine}, turn pending: {(runner._line != null ? "yes" : "no")}");
            }
            // Labels already printed with their button or toggle are kept out of the plain text
            // lines; this relies on parents being visited before their children.
            var labels = new HashSet<Text>();
            foreach (var t in Shown())
            {
                var go = t.gameObject;
                var indent = "";
                // Two spaces per ancestor: a label under a button on a root canvas gets four.
                for (var p = t.parent; p != null; p = p.parent) indent += "  ";
                // Each object prints as one kind, the first in this chain that it matches, so a
                // button's own Image is not listed again.
                if (go.GetComponent<Button>() is Button b)
                {
                    var label = b.GetComponentsInChildren<Text>().FirstOrDefault();
                    if (label != null) labels.Add(label);
                    var sprite = b.image?.sprite;
                    // The colour is added only when the channels sum below 3, so full white is
                    // left out while (1, 0.5, 0.5), summing to 2, is shown.
                    sb.AppendLine(indent + $"button {go.name} \"{LabelOf(b)}\"{(b.IsInteractable() ? "" : " (not interactable)")}"
                                  + (sprite != null ? $" image {sprite.texture.width}x{sprite.texture.height}" : "")
                                  + (b.image != null && b.image.color.r + b.image.color.g + b.image.color.b < 3 ? $" colour {b.image.color}" : ""));
                }
                else if (go.GetComponent<Toggle>() is Toggle tg)
                {
                    // A toggle hides every Text below it, while a button hides only its first.
                    labels.UnionWith(tg.GetComponentsInChildren<Text>());
                    sb.AppendLine(indent + $"toggle {go.name} \"{LabelOf(tg)}\": {(tg.isOn ? "on" : "off")}");
                }
                else if (go.GetComponent<Dropdown>() is Dropdown d)
                    sb.AppendLine(indent + $"dropdown {go.name}: {(d.value < d.options.Count ? d.options[d.value].text : "")} [{string.Join(" | ", d.options.Select(o => o.text))}]");
                else if (go.GetComponent<Slider>() is Slider s)
                    sb.AppendLine(indent + $"slider {go.name}: {s.value.ToString(CultureInfo.InvariantCulture)}");
                else if (go.GetComponent<Text>() is Text text && !labels.Contains(text))
                    sb.AppendLine(indent + $"text {go.name}: \"{text.text.Replace("\n", " ")}\" (size {text.fontSize})");
                else if (go.GetComponent<Image>() is Image image && image.enabled)
                    sb.AppendLine(indent + $"image {go.name}" + (image.sprite != null ? $" {image.sprite.texture.width}x{image.sprite.texture.height}" : ""));
            }
            // TrimEnd drops the last newline, since Main prints with WriteLine.
            return sb.ToString().TrimEnd();
        }
    }
}
