// Stand-in for the Unity player: a console program that loads the game's code (Assembly-CSharp), calls its
// [RuntimeInitializeOnLoadMethod] start, runs frames through UnityEngine.Runtime at Application.targetFrameRate and
// feeds what a person does on the phone (tap, drag, pinch, click, key, type, pause), printing the screen as text.
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityPlayer
{
    public class ConsolePlayer
    {
        /// <summary>Frames take 1/targetFrameRate s of game time without sleeping (tests); `wait` still lets real time pass.</summary>
        public bool Fast;
        public bool Running { get; private set; }

        readonly string dataDir;
        readonly TextWriter output;
        readonly Stopwatch clock = new Stopwatch();
        double lastFrame;
        bool paused; // in the background: no frames, no input

        // What the TextMeshPro sprite atlas shows for each index the scripts use.
        static readonly string[] spriteWords = { "pop", "coins", "bux", "[ ]", "[x]", "keys" };

        public ConsolePlayer(string dataDir, TextWriter output)
        {
            this.dataDir = Path.GetFullPath(dataDir);
            this.output = output;
        }

        public static int Main(string[] args)
        {
            string data = "data", script = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else script = args[i];
            }
            ConsolePlayer player = new ConsolePlayer(data, Console.Out);
            TextReader input = script == null ? Console.In : File.OpenText(script);
            player.Start();
            string line;
            // Frames run only when a command asks for them (a step after input, or wait), so game
            // time stands still between commands, unlike a Unity player, which keeps running
            // frames on its own.
            while (player.Running && (line = input.ReadLine()) != null && player.Execute(line)) { }
            player.Stop();
            return 0;
        }

        public void Start()
        {
            Directory.CreateDirectory(dataDir);
            Runtime.Reset();
            Application.persistentDataPath = dataDir;
            Application.dataPath = dataDir;
            Runtime.ResourcesPath = FindResources();
            PlayerPrefs.Load();
            Running = true;
            paused = false;
            clock.Restart();
            lastFrame = 0;
            // Each static method marked RuntimeInitializeOnLoadMethod is called here once, before
            // the first frame, in reflection order and whatever load type its attribute names;
            // Unity calls them in separate phases by that load type.
            foreach (Type t in Assembly.Load("Assembly-CSharp").GetTypes())
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false))
                        Guard(() => m.Invoke(null, null));
            Step();
        }

        // Resources/ beside the exe (copied there by the build); from elsewhere (a test folder), the nearest one above.
        static string FindResources()
        {
            for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "Resources", "Prefabs"))) return Path.Combine(d.FullName, "Resources");
            return Path.Combine(AppContext.BaseDirectory, "Resources");
        }

        /// <summary>
        /// Ends the session as a phone does when the app is closed: it goes to the background first
        /// (OnApplicationPause(true), unless the game quit itself), then PlayerPrefs are written.
        /// </summary>
        public void Stop()
        {
            if (!Running) return;
            if (!Runtime.QuitRequested && !paused) Guard(() => Runtime.SendApplicationPause(true));
            Running = false;
            PlayerPrefs.Save();
        }

        /// <summary>Runs one command line; false once the player has ended (quit, or the game called Application.Quit).</summary>
        public bool Execute(string commandLine)
        {
            if (!Running) return false;
            string line = commandLine.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return true;
            int sp = line.IndexOf(' ');
            string cmd = (sp < 0 ? line : line.Substring(0, sp)).ToLowerInvariant();
            string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            float[] n = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries)
                .Select(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
            bool numbers = n.Length > 0 && n.All(f => !float.IsNaN(f));
            if (paused && "tap drag pinch click key type".Split(' ').Contains(cmd)) { Say("the app is paused"); return true; }
            switch (cmd)
            {
                case "wait": if (numbers) Wait(n[0]); else Say("usage: wait SECONDS"); break;
                case "tap": if (numbers && n.Length == 2) Tap(new Vector2(n[0], n[1])); else TapObject(rest); break;
                case "drag":
                    if (numbers && n.Length == 4) Drag(new Vector2(n[0], n[1]), new Vector2(n[2], n[3]));
                    else Say("usage: drag X1 Y1 X2 Y2");
                    break;
                case "pinch": if (numbers && n[0] > 0) Pinch(n[0]); else Say("usage: pinch FACTOR"); break;
                case "click": Click(rest); break;
                case "key":
                    KeyCode k;
                    if (rest.Equals("back", StringComparison.OrdinalIgnoreCase)) rest = "Escape";
                    if (Enum.TryParse(rest, true, out k) && !int.TryParse(rest, out _)) { Input.InjectKey(k); Step(); }
                    else Say("no key named " + rest);
                    break;
                case "type":
                    TouchScreenKeyboard kb = TouchScreenKeyboard.current;
                    if (kb == null) { Say("no keyboard is open"); break; }
                    kb.text = rest;
                    kb.done = true;
                    TouchScreenKeyboard.current = null;
                    Step();
                    break;
                case "pause": if (!paused) { Guard(() => Runtime.SendApplicationPause(true)); paused = true; } break;
                case "resume": if (paused) { paused = false; Guard(() => Runtime.SendApplicationPause(false)); Step(); } break;
                case "show": Show(); break;
                case "world": World(); break;
                case "quit": Stop(); break;
                default: Say("unknown command: " + cmd); break;
            }
            return Running;
        }

        void Say(string s) { output.WriteLine(s); }

        // The game's exceptions go to Player.log as Unity logs them; the player notes them in one line.
        void Guard(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogError(e.ToString());
                Say("exception: " + e.GetType().Name + ": " + e.Message + " (see Player.log)");
            }
        }

        // ---- frames ----

        float Fps() { return Application.targetFrameRate > 0 ? Application.targetFrameRate : 60; }

        void Frame(float dt)
        {
            Guard(() => Runtime.RunFrame(dt));
            if (Runtime.QuitRequested && Running) { Running = false; PlayerPrefs.Save(); }
        }

        /// <summary>One frame at the game's pace (Fast: 1/fps of game time at once).</summary>
        void Step()
        {
            if (!Running || paused) return;
            if (Fast) { Frame(1f / Fps()); return; }
            // With targetFrameRate at -1 or 0 the pace is 60 frames a second; a Unity player on
            // Android or iOS runs at 30 in that case.
            double now = clock.Elapsed.TotalSeconds, due = lastFrame + 1 / Fps();
            if (now < due) { Thread.Sleep(TimeSpan.FromSeconds(due - now)); now = clock.Elapsed.TotalSeconds; }
            float dt = (float)Math.Min(now - lastFrame, 1.0 / 3); // Unity's maximumDeltaTime
            lastFrame = now;
            Frame(dt);
        }

        void Wait(double seconds)
        {
            double start = clock.Elapsed.TotalSeconds;
            if (paused) { Thread.Sleep(TimeSpan.FromSeconds(seconds)); return; }
            if (!Fast)
            {
                while (Running && clock.Elapsed.TotalSeconds - start < seconds) Step();
                return;
            }
            // Game time never runs ahead of real time, since the game also reads DateTime.Now.
            double sim = 0;
            while (Running && sim < seconds - 1e-6)
            {
                double ahead = sim - (clock.Elapsed.TotalSeconds - start);
                if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
                float dt = 1f / Fps();
                Frame(dt);
                sim += dt;
            }
            double rest = seconds - (clock.Elapsed.TotalSeconds - start);
            if (Running && rest > 0) Thread.Sleep(TimeSpan.FromSeconds(rest));
        }

        // ---- touches ----

        static Touch Finger(int id, TouchPhase phase, Vector2 pos, Vector2 delta)
        {
            // tapCount is always 1, so quick repeated taps never count up as they do in Unity.
            return new Touch { fingerId = id, phase = phase, position = pos, deltaPosition = delta, tapCount = 1 };
        }

        void Touches(params Touch[] t) { Input.InjectTouches(t); Step(); }

        void Tap(Vector2 p)
        {
            EventSystem.pointerOverUI = UIRaycast.Hit(p) != null;
            Touches(Finger(0, TouchPhase.Began, p, Vector2.zero));
            Touches(Finger(0, TouchPhase.Ended, p, Vector2.zero));
            EventSystem.pointerOverUI = false;
            Step();
        }

        void TapObject(string name)
        {
            GameObject go = GameObject.Find(name);
            if (go == null) { Say("no object named " + name); return; }
            if (Camera.main == null) { Say("no camera"); return; }
            Vector3 w = go.transform.position;
            BoxCollider box = go.GetComponentInChildren<BoxCollider>();
            if (box != null) w = box.transform.TransformPoint(box.center);
            Vector3 s = Camera.main.WorldToScreenPoint(w);
            if (s.z < 0 || s.x < 0 || s.y < 0 || s.x > Screen.width || s.y > Screen.height)
            {
                Say(name + " is off screen (" + Mathf.RoundToInt(s.x) + ", " + Mathf.RoundToInt(s.y) + ")");
                return;
            }
            Tap(new Vector2(s.x, s.y));
        }

        const int Steps = 10;

        void Drag(Vector2 a, Vector2 b)
        {
            EventSystem.pointerOverUI = UIRaycast.Hit(a) != null;
            Vector2 d = (b - a) / Steps;
            Touches(Finger(0, TouchPhase.Began, a, Vector2.zero));
            for (int i = 1; i <= Steps; i++) Touches(Finger(0, TouchPhase.Moved, a + d * i, d));
            Touches(Finger(0, TouchPhase.Ended, b, Vector2.zero));
            EventSystem.pointerOverUI = false;
            Step();
        }

        void Pinch(float factor)
        {
            Vector2 c = new Vector2(Screen.width / 2f, Screen.height / 2f), dir = new Vector2(1, 0);
            float r0 = Screen.width / 8f, r1 = r0 * factor;
            EventSystem.pointerOverUI = UIRaycast.Hit(c - dir * r0) != null;
            Touches(Finger(0, TouchPhase.Began, c - dir * r0, Vector2.zero), Finger(1, TouchPhase.Began, c + dir * r0, Vector2.zero));
            float last = r0;
            for (int i = 1; i <= Steps; i++)
            {
                float r = r0 + (r1 - r0) * i / Steps;
                Touches(Finger(0, TouchPhase.Moved, c - dir * r, -dir * (r - last)), Finger(1, TouchPhase.Moved, c + dir * r, dir * (r - last)));
                last = r;
            }
            Touches(Finger(0, TouchPhase.Ended, c - dir * r1, Vector2.zero), Finger(1, TouchPhase.Ended, c + dir * r1, Vector2.zero));
            EventSystem.pointerOverUI = false;
            Step();
        }

        // ---- UI ----

        static string Bare(string name) { return name.EndsWith("(Clone)") ? name.Substring(0, name.Length - 7) : name; }

        // Every live scene object in drawing order (parents before children, later siblings over earlier).
        static List<GameObject> Drawn()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in Runtime.SceneRoots())
                foreach (Transform t in root.GetComponentsInChildren<Transform>(true)) all.Add(t.gameObject);
            return all;
        }

        // `click NAME N` takes the Nth active button of that name down the screen (the rows of a list share names).
        void Click(string name)
        {
            int sp = name.LastIndexOf(' '), nth = 0;
            if (sp > 0 && int.TryParse(name.Substring(sp + 1), out nth)) name = name.Substring(0, sp);
            List<Button> named = Drawn().Select(g => g.GetComponent<Button>())
                .Where(b => b != null && Bare(b.gameObject.name) == name).Reverse().ToList();
            if (named.Count == 0) { Say("no button named " + name); return; }
            List<Button> active = named.Where(b => b.gameObject.activeInHierarchy).ToList();
            if (nth > active.Count || nth < 0) { Say("only " + active.Count + " active buttons named " + name); return; }
            Button btn = nth > 0 ? active[active.Count - nth] : active.FirstOrDefault();
            if (btn == null)
            {
                Transform t = named[0].transform;
                while (t.parent != null && t.gameObject.activeSelf) t = t.parent;
                Say(name + " is hidden (" + Bare(t.gameObject.name) + " is inactive)");
                return;
            }
            if (!btn.IsInteractable()) { Say(name + " is disabled"); return; }
            // A finger lands on whatever is drawn on top there: another panel (a dialog, a modal menu) takes the tap.
            GameObject hit = UIRaycast.Hit(UIRaycast.ScreenRect(btn.transform).center);
            if (hit != null && !hit.transform.IsChildOf(btn.transform) && Panel(hit.transform) != Panel(btn.transform))
            {
                Say(name + " is covered by " + Bare(Panel(hit.transform).gameObject.name));
                return;
            }
            // The button's onClick runs directly and no touch is injected, so scripts that poll
            // Input see nothing of this click, unlike a tap on a Unity button, which also reaches
            // Input.
            Guard(() => btn.onClick.Invoke());
            Step();
        }

        // The panel an object belongs to: the outermost instantiated view (menu, dialog) holding it, else its canvas.
        static Transform Panel(Transform t)
        {
            Transform panel = null, a = t;
            for (; a.parent != null; a = a.parent)
                if (a.gameObject.name.EndsWith("(Clone)")) panel = a;
            return panel ?? a;
        }

        static string Plain(string rich)
        {
            string s = Regex.Replace(rich ?? "", @"<sprite=""?(\d+)""?>", m =>
            {
                int i = int.Parse(m.Groups[1].Value);
                return (i < spriteWords.Length ? spriteWords[i] : "sprite" + i) + " ";
            });
            return Regex.Replace(s, @"</?[#a-zA-Z][^<>]*>", "").Trim();
        }

        void Show()
        {
            DialogController dlg = NavController.CurrentDialog();
            GameObject menu = Hud.instance != null ? Hud.instance.showingMenu : null;
            List<GameObject> skip = new List<GameObject>();
            if (dlg != null && dlg.gameObject.activeInHierarchy) { Section("Dialog", dlg.gameObject, skip); skip.Add(dlg.gameObject); }
            if (menu != null && menu.activeInHierarchy) { Section(Bare(menu.name), menu, skip); skip.Add(menu); }
            // Then each canvas on screen (the HUD, or the photo-mode canvas), leaving out what was shown above.
            foreach (GameObject root in Runtime.SceneRoots())
                if (root.activeInHierarchy && root.GetComponent<Canvas>() != null)
                    Section(Bare(root.name), root, skip);
        }

        void Section(string title, GameObject top, List<GameObject> skip)
        {
            Say("== " + title + " ==");
            Lines(top.transform, skip);
        }

        void Lines(Transform t, List<GameObject> skip)
        {
            if (!t.gameObject.activeInHierarchy || skip.Contains(t.gameObject)) return;
            Button b = t.GetComponent<Button>();
            if (b != null)
            {
                List<string> label = new List<string>();
                Texts(t, label, skip);
                Say("[" + Bare(t.gameObject.name) + (b.IsInteractable() ? "" : ": disabled") + "]" +
                    (label.Count > 0 ? " " + string.Join(" ", label) : ""));
                return;
            }
            string s = Text(t);
            if (s.Length > 0) Say(s);
            foreach (Transform c in t) Lines(c, skip);
        }

        // A button's own label: the texts under it that are not inside another button.
        void Texts(Transform t, List<string> into, List<GameObject> skip)
        {
            string s = Text(t);
            if (s.Length > 0) into.Add(s);
            foreach (Transform c in t)
                if (c.gameObject.activeInHierarchy && !skip.Contains(c.gameObject))
                {
                    if (c.GetComponent<Button>() != null) Lines(c, skip);
                    else Texts(c, into, skip);
                }
        }

        static string Text(Transform t)
        {
            TextMeshProUGUI tmp = t.GetComponent<TextMeshProUGUI>();
            return tmp != null && tmp.IsActive() ? Plain(tmp.text) : "";
        }

        void World()
        {
            City city = City.instance;
            if (city == null || city.lots == null) { Say("no city"); return; }
            Say(City.cityNames[Player.cityLvl - 1] + " (city " + Player.cityLvl + "): coins " + Hud.PreSufStr(Player.coins) +
                Hud.NumSuffix(Player.coins) + ", population " + Hud.PreSufStr(city.GetPopulation()) + Hud.NumSuffix(city.GetPopulation()));
            foreach (Lot lot in city.lots)
            {
                if (lot == null) continue;
                string what = lot.IsEmpty() || lot.buildingInfo == null ? "empty" : (string)lot.buildingInfo["name"];
                if (lot.isBuilding()) what = (string)lot.toBuildInfo()["name"] + ", under construction";
                Say("lot " + lot.gameObject.name + ": " + lot.type + ", level " + lot.lotLvl + ", " + what);
            }
            foreach (List<GameObject> list in new[] { city.roadCars, city.airPlanes, city.boats })
                if (list != null)
                    foreach (GameObject v in list)
                        if (v != null) Say("vehicle " + Bare(v.name) + ": " + Coin(v));
        }

        static string Coin(GameObject v)
        {
            foreach (Transform c in v.transform)
            {
                string n = c.gameObject.name;
                if (n.StartsWith("bux")) return "bux";
                if (n.StartsWith("coin")) return c.localScale.x > 1 ? "big coin" : "coin";
            }
            return "no coin";
        }
    }
}
