using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Does Unity's part for a player: steps the frames and turns the commands
    /// wait, click, key, touch, set, show and quit into waits, taps and keys.
    /// </summary>
    public class Player
    {
        private readonly TextWriter _out;

        /// <summary>True once quit was typed or the game called Application.Quit.</summary>
        public bool HasQuit { get; private set; }

        public Player(TextWriter output)
        {
            _out = output;
            Application.QuitHandler = () => HasQuit = true;
        }

        /// <summary>Loads the first scene and runs its first frame.</summary>
        public void Start(string sceneName)
        {
            SceneManager.LoadScene(sceneName);
            Frame();
        }

        /// <summary>Runs one command line.</summary>
        public void Run(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) { return; }
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string argument = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            switch (command)
            {
                case "wait": Wait(float.Parse(argument, CultureInfo.InvariantCulture)); break;
                case "click": Click(argument); break;
                case "key": Key(argument); break;
                case "touch": Touch(int.Parse(argument)); break;
                case "set": Set(argument); break;
                case "show": Show(argument); break;
                case "quit": HasQuit = true; break;
                default: _out.WriteLine("unknown command: " + command); break;
            }
        }

        /// <summary>Runs the frames of the given seconds.</summary>
        public void Wait(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / EngineLoop.FrameTime));
            for (int i = 0; i < frames && !HasQuit; i++) { Frame(); }
        }

        private void Frame()
        {
            EngineLoop.Step();
        }

        /// <summary>A tap on the object's Button, only while it is active and interactable.</summary>
        public void Click(string name)
        {
            GameObject target = Find(name);
            if (target == null) { return; }
            Button button = target.GetComponent<Button>();
            if (button == null) { _out.WriteLine("no button on " + name); return; }
            Vector3 screen = Camera.main != null ? Camera.main.WorldToScreenPoint(target.transform.position) : Vector3.zero;
            Input.SetMouseButtonDown(0, screen);
            // A disabled canvas is neither drawn nor tapped.
            if (UnderDisabledCanvas(target.transform) || !button.Press()) { _out.WriteLine("not clickable: " + name); }
            Frame();
        }

        private static bool UnderDisabledCanvas(Transform item)
        {
            for (; item != null; item = item.parent)
            {
                Canvas canvas = item.GetComponent<Canvas>();
                if (canvas != null && !canvas.enabled) { return true; }
            }
            return false;
        }

        /// <summary>The key is down for one frame.</summary>
        public void Key(string keyName)
        {
            if (!Enum.TryParse(keyName, true, out KeyCode key)) { _out.WriteLine("unknown key: " + keyName); return; }
            Input.PressKey(key);
            Frame();
        }

        /// <summary>A tap of that many fingers: they touch down in one frame and lift in the next.</summary>
        public void Touch(int fingers)
        {
            foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Ended })
            {
                Input.SetTouches(Enumerable.Range(0, fingers).Select(i => new UnityEngine.Touch { fingerId = i, phase = phase, tapCount = 1 }).ToArray());
                Frame();
            }
        }

        /// <summary>
        /// A Slider's value, a Toggle's on/off, a Dropdown's index, or an InputField's text followed
        /// by its end of edit. The object is the longest start of the argument that names one.
        /// </summary>
        public void Set(string argument)
        {
            for (int split = argument.LastIndexOf(' '); split > 0; split = argument.LastIndexOf(' ', split - 1))
            {
                GameObject target = Find(argument.Substring(0, split), quiet: true);
                if (target == null) { continue; }
                string value = argument.Substring(split + 1);
                if (target.GetComponent<Slider>() is Slider slider) { slider.value = float.Parse(value, CultureInfo.InvariantCulture); }
                else if (target.GetComponent<Toggle>() is Toggle toggle) { toggle.isOn = value == "on"; }
                else if (target.GetComponent<Dropdown>() is Dropdown dropdown) { dropdown.value = int.Parse(value); }
                else if (target.GetComponent<InputField>() is InputField field)
                {
                    field.text = value;
                    field.onEndEdit.Invoke(value);
                }
                else { _out.WriteLine("nothing to set on " + argument.Substring(0, split)); return; }
                Frame();
                return;
            }
            _out.WriteLine("not found: " + argument);
        }

        /// <summary>Prints the active objects (or the named object's subtree), one a line.</summary>
        public void Show(string name)
        {
            IEnumerable<GameObject> roots = EngineLoop.RootObjects();
            if (name.Length > 0)
            {
                GameObject target = Find(name);
                if (target == null) { return; }
                roots = new[] { target };
            }
            foreach (GameObject root in roots) { Show(root.transform); }
        }

        private void Show(Transform item)
        {
            if (!item.gameObject.activeInHierarchy) { return; }
            Vector3 position = item.position;
            _out.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.##}, {2:0.##}){3}",
                PathOf(item), position.x, position.y, Describe(item.gameObject)));
            foreach (Transform child in item) { Show(child); }
        }

        /// <summary>What a player sees of an object's components.</summary>
        public static string Describe(GameObject item)
        {
            var text = new StringBuilder();
            foreach (Component component in item.GetComponents<Component>())
            {
                switch (component)
                {
                    case TMP_Text tmp when tmp.enabled:
                        string shown = tmp.text ?? string.Empty;
                        if (tmp.maxVisibleCharacters < shown.Length) { shown = shown.Substring(0, Math.Max(0, tmp.maxVisibleCharacters)); }
                        text.Append(" text=\"").Append(shown).Append('"').Append(" color=").Append(Hex(tmp.color));
                        break;
                    case Text uiText when uiText.enabled: text.Append(" text=\"").Append(uiText.text).Append('"'); break;
                    case Button button: text.Append(button.interactable ? " [button]" : " [button, not interactable]"); break;
                    case Toggle toggle: text.Append(toggle.isOn ? " toggle=on" : " toggle=off"); break;
                    case Slider slider: text.Append(" slider=").Append(slider.value.ToString("0.###", CultureInfo.InvariantCulture)); break;
                    case Dropdown dropdown:
                        text.Append(" dropdown=").Append(dropdown.value);
                        if (dropdown.value >= 0 && dropdown.value < dropdown.options.Count) { text.Append(" \"").Append(dropdown.options[dropdown.value].text).Append('"'); }
                        break;
                    case InputField field: text.Append(" input=\"").Append(field.text).Append('"'); break;
                    case Image image when image.enabled: text.Append(" color=").Append(Hex(image.color)); break;
                    case SpriteRenderer sprite when sprite.enabled: text.Append(" color=").Append(Hex(sprite.color)); break;
                    case Spine.Unity.SkeletonAnimation skeleton when skeleton.AnimationState.GetCurrent(0) != null: text.Append(" animation=").Append(skeleton.AnimationName); break;
                    case AudioSource audio when audio.isPlaying: text.Append(" playing=").Append(audio.clip != null ? audio.clip.name : "?"); break;
                    case Canvas canvas: text.Append(canvas.enabled ? " canvas=on" : " canvas=off"); break;
                    case Sakura.Core.DebugTools.FPSCounter fps: text.Append(fps.enabled ? " fps-counter=on" : " fps-counter=off"); break;
                }
            }
            return text.ToString();
        }

        private static string Hex(Color color)
        {
            Color32 c = color;
            return "#" + c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2") + c.a.ToString("X2");
        }

        /// <summary>The object's path from its root, names joined with '/'.</summary>
        public static string PathOf(Transform item)
        {
            return item.parent == null ? item.name : PathOf(item.parent) + "/" + item.name;
        }

        /// <summary>
        /// Finds a live object by its path from the root, by the end of its path, or by a unique
        /// name; active objects come before inactive ones of the same name, and then those not
        /// under a switched-off canvas.
        /// </summary>
        public GameObject Find(string name, bool quiet = false)
        {
            var all = new List<Transform>();
            foreach (GameObject root in EngineLoop.RootObjects()) { Collect(root.transform, all); }
            // A copy is named by its original's path too ("Board Line/Hole 3" for "Board Line(Clone)/Hole 3").
            Func<Transform, string> path = t => PathOf(t).Replace("(Clone)", string.Empty);
            List<Transform> found = all.Where(t => PathOf(t) == name || path(t) == name).ToList();
            if (found.Count == 0) { found = all.Where(t => PathOf(t).EndsWith("/" + name) || path(t).EndsWith("/" + name)).ToList(); }
            // Of several, the one a player can reach: the only active one, else the only one not under a switched-off canvas.
            if (found.Count > 1)
            {
                List<Transform> reachable = found.Where(t => t.gameObject.activeInHierarchy).ToList();
                if (reachable.Count > 1) { reachable = reachable.Where(t => !UnderDisabledCanvas(t)).ToList(); }
                if (reachable.Count == 1) { found = reachable; }
            }
            if (found.Count == 1) { return found[0].gameObject; }
            if (!quiet) { _out.WriteLine((found.Count == 0 ? "not found: " : "more than one: ") + name); }
            return null;
        }

        private static void Collect(Transform item, List<Transform> all)
        {
            all.Add(item);
            foreach (Transform child in item) { Collect(child, all); }
        }
    }
}
