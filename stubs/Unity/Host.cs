// Stand-in host API that Unity does not have, for the start and the tests: compose a scene per
// build index, run frames or seconds of game time, find objects by path, click, type, set keys and
// the network, read what was recorded (log, opened URLs, quit, sounds), reset everything.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace UnityStandIn
{
    public static class Host
    {
        public static IReadOnlyList<string> Log => Debug.log;
        public static IReadOnlyList<string> OpenedUrls => Application.openedUrls;
        public static IReadOnlyList<string> Sounds => AudioSource.played;
        public static bool QuitCalled => Application.quit;
        public static int ActiveScene => Engine.activeScene;
        public static string PrefsFolder { set { PlayerPrefs.folder = value; PlayerPrefs.Reload(); } }

        public static void RegisterScene(int buildIndex, Action compose) => Engine.scenes[buildIndex] = compose;
        public static void Redirect(string from, string to) => Http.redirects.Add((from, to));

        /// <summary>Loads a scene at once, as the player does with scene 0 at start.</summary>
        public static void LoadScene(int buildIndex) => Engine.LoadNow(buildIndex);

        public static void Frame() => Engine.Frame();
        public static void Run(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end - 0.0001f) Engine.Frame();
        }
        /// <summary>Runs frames until the condition holds, at most the given seconds; true when it held.</summary>
        public static bool RunUntil(Func<bool> condition, float seconds)
        {
            float end = Time.time + seconds;
            while (!condition())
            {
                if (Time.time >= end) return false;
                Engine.Frame();
            }
            return true;
        }

        public static void Reset()
        {
            Engine.Reset();
            Debug.log.Clear();
            Application.openedUrls.Clear();
            AudioSource.played.Clear();
            Application.quit = false;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Http.redirects.Clear();
            Input.EndFrame();
            PlayerPrefs.Reload();
        }

        /// <summary>Finds an object by path: names from the outside in ("parent/child"), each step any
        /// depth below the one before; "name#N" takes the N-th (from 1) of same-named siblings. Active
        /// objects come first.</summary>
        public static GameObject Find(string path)
        {
            string[] steps = path.Split('/');
            var found = Engine.AllObjects().Where(g => Matches(g.transform, steps, steps.Length - 1)).ToList();
            return found.FirstOrDefault(g => g.activeInHierarchy) ?? found.FirstOrDefault();
        }

        static bool Matches(Transform t, string[] steps, int i)
        {
            if (!StepMatches(t, steps[i])) return false;
            if (i == 0) return true;
            for (Transform p = t.parent; p != null; p = p.parent)
                if (Matches(p, steps, i - 1)) return true;
            return false;
        }

        static bool StepMatches(Transform t, string step)
        {
            int hash = step.LastIndexOf('#');
            if (hash < 0) return t.gameObject.name == step;
            string name = step.Substring(0, hash);
            if (t.gameObject.name != name || !int.TryParse(step.Substring(hash + 1), out int n)) return false;
            List<Transform> siblings = (t.parent != null ? t.parent.children : Engine.roots.Select(r => r.transform).ToList())
                .Where(s => s.gameObject.name == name && !s.gameObject.destroyed).ToList();
            return siblings.IndexOf(t) == n - 1;
        }

        public static T Get<T>(string path) => Require(path).GetComponent<T>();

        static GameObject Require(string path) => Find(path) ?? throw new ArgumentException("No object at " + path);

        /// <summary>A click: the mouse button goes down this frame, and a Button runs onClick when it is
        /// active, enabled and interactable; a Toggle flips.</summary>
        public static bool Click(string path)
        {
            GameObject go = Require(path);
            Input.mouseDown = true;
            var button = go.GetComponent<Button>();
            if (button != null)
            {
                if (!button.Clickable) return false;
                Guard(() => button.onClick.Invoke());
                return true;
            }
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null && toggle.Clickable) { Guard(() => toggle.isOn = !toggle.isOn); return true; }
            return false;
        }

        public static void Type(string path, string text) { var f = Get<TMP_InputField>(path); Guard(() => f.text = text); }
        public static void Toggle(string path) { var t = Get<Toggle>(path); Guard(() => t.isOn = !t.isOn); }
        public static void Choose(string path, int index) { var d = Get<TMP_Dropdown>(path); Guard(() => d.value = index); }
        public static void Slide(string path, float value) { var s = Get<Slider>(path); Guard(() => s.value = value); }
        public static void Key(KeyCode key) => Input.keys.Add(key);
        public static void Network(bool on) =>
            Application.internetReachability = on ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

        static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        public static string Text(string path)
        {
            GameObject go = Require(path);
            return go.GetComponent<TMP_Text>()?.text ?? go.GetComponent<Text>()?.text ?? go.GetComponent<TMP_InputField>()?.text;
        }

        /// <summary>Prints the active objects' texts, buttons, toggles, inputs and sprite names.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            sb.AppendLine("[scene " + Engine.activeScene + "]");
            foreach (GameObject root in Engine.roots.ToList()) Describe(root.transform, "", sb);
            return sb.ToString();
        }

        static void Describe(Transform t, string parentPath, StringBuilder sb)
        {
            GameObject go = t.gameObject;
            if (!go.activeInHierarchy) return;
            var same = (t.parent != null ? t.parent.children : Engine.roots.Select(r => r.transform).ToList()).Where(s => s.gameObject.name == go.name).ToList();
            string step = same.Count > 1 ? go.name + "#" + (same.IndexOf(t) + 1) : go.name;
            string path = parentPath == "" ? step : parentPath + "/" + step;
            var parts = new List<string>();
            foreach (Component c in go.components)
                switch (c)
                {
                    case Button b: parts.Add(b.interactable && b.enabled ? "[button]" : "[button, off]"); break;
                    case UnityEngine.UI.Toggle tg: parts.Add("[toggle " + (tg.isOn ? "on" : "off") + "]"); break;
                    case TMP_InputField f: parts.Add("[input \"" + f.text + "\"]"); break;
                    case TMP_Dropdown d: parts.Add("[dropdown " + d.value + (d.options.Count > d.value ? " " + d.options[d.value].text : "") + "]"); break;
                    case Slider s: parts.Add("[slider " + s.value + "]"); break;
                    case TMP_Text x when !string.IsNullOrEmpty(x.text): parts.Add("\"" + x.text + "\""); break;
                    case Text x when !string.IsNullOrEmpty(x.text): parts.Add("\"" + x.text + "\""); break;
                    case Image i when i.sprite != null: parts.Add("<" + i.sprite.name + ">"); break;
                }
            if (parts.Count > 0) sb.AppendLine(path + "  " + string.Join(" ", parts));
            foreach (Transform c in t.children.ToList()) Describe(c, path, sb);
        }
    }
}
