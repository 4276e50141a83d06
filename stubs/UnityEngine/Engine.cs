// Stand-in for the Unity engine's player loop and its static services (scenes, time, input,
// screen, camera, preferences, resources, log). The host registers the scene builders, sets the
// input and calls Frame once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static string nextScene;
        internal static bool building;
        internal static int loadedLevel;
        static int frameCount;

        /// <summary>
        /// Set by Application.Quit; the host stops when it sees it.
        /// </summary>
        public static bool quit;

        /// <summary>
        /// Live objects in the order they were made, roots and children alike.
        /// </summary>
        public static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>
        /// Scenes are numbered in the order they are added, as in the build settings.
        /// </summary>
        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        /// <summary>
        /// Destroys everything and forgets the scenes, time and input: a fresh start.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject o in objects.ToArray())
            {
                Remove(o);
            }
            doomed.Clear();
            coroutines.Clear();
            scenes.Clear();
            nextScene = null;
            quit = false;
            Time.time = 0;
            Time.timeScale = 1;
            Input.mouseHeld = false;
            Input.EndFrame();
        }

        internal static void LoadScene(string name) => nextScene = name;

        internal static void LoadScene(int index) => nextScene = scenes[index].name;

        /// <summary>
        /// One frame at 60 a second: Start, Update, coroutines, physics, then the objects destroyed
        /// in the frame go and a requested scene loads.
        /// </summary>
        public static void Frame()
        {
            frameCount++;
            // Time here steps by a fixed timeScale/60 per frame, unlike Unity, where deltaTime is
            // the measured frame time.
            Time.time += Time.deltaTime;
            List<MonoBehaviour> live = Behaviours();
            foreach (MonoBehaviour b in live)
            {
                if (!b.started && b.gameObject.activeInHierarchy)
                {
                    Awake(b);
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in live)
            {
                if (b.gameObject.activeInHierarchy)
                {
                    Send(b, "Update");
                }
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner == null)
                {
                    coroutines.Remove(c);
                }
                else if (c.frame != frameCount && Time.time >= c.wakeAt)
                {
                    Advance(c);
                }
            }
            Physics2D.Simulate();
            Input.EndFrame();
            foreach (GameObject o in doomed)
            {
                Remove(o);
            }
            doomed.Clear();
            if (nextScene != null)
            {
                Load();
            }
        }

        static void Load()
        {
            string name = nextScene;
            nextScene = null;
            foreach (GameObject o in objects.ToArray())
            {
                if (o.transform.parent == null && !o.keep)
                {
                    Remove(o);
                }
            }
            loadedLevel = scenes.FindIndex(s => s.name == name);
            building = true;
            scenes[loadedLevel].build();
            building = false;
            foreach (MonoBehaviour b in Behaviours())
            {
                Awake(b);
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject o in objects)
            {
                if (o.activeInHierarchy)
                {
                    list.AddRange(o.components.OfType<MonoBehaviour>());
                }
            }
            return list;
        }

        internal static void Awake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
        }

        /// <summary>
        /// Calls the behaviour's method of that name, public or private, if it has one.
        /// </summary>
        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                method = messages[key] = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            method?.Invoke(b, args);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.frame = frameCount;
            if (!c.routine.MoveNext())
            {
                coroutines.Remove(c);
                return;
            }
            // Only WaitForSeconds delays a coroutine in this stub, and any other yielded value
            // resumes it on the next frame. Unity instead resumes WaitForEndOfFrame, for example,
            // at the end of the same frame.
            c.wakeAt = c.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }

        internal static void Destroy(GameObject o) => doomed.Add(o);

        static void Remove(GameObject o)
        {
            if (o.destroyed)
            {
                return;
            }
            o.destroyed = true;
            objects.Remove(o);
            o.transform.Attach(null);
            foreach (Transform child in o.transform.children.ToArray())
            {
                Remove(child.gameObject);
            }
        }

        /// <summary>
        /// Copies the object and its children. Each component is made anew, so its field
        /// initialisers run, then its public fields are copied; references into the original's
        /// hierarchy point at the copy's counterparts, and each renderer gets its own material.
        /// </summary>
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(original, null, map);
            root.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from)
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            if (!building && root.activeInHierarchy)
            {
                foreach (Object o in map.Values)
                {
                    if (o is MonoBehaviour b)
                    {
                        Awake(b);
                    }
                }
            }
            return root;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { layer = original.layer };
            copy.SetActive(original.activeSelf);
            map[original] = copy;
            foreach (Component c in original.components)
            {
                map[c] = copy.Add((Component)Activator.CreateInstance(c.GetType()));
            }
            copy.transform.Attach(parent);
            foreach (Transform child in original.transform.children)
            {
                CloneTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            // Only public fields are copied here, unlike Unity, whose Instantiate also copies
            // private fields marked SerializeField.
            foreach (FieldInfo field in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                // Lists and dictionaries start anew from their initialisers.
                if (field.FieldType.IsGenericType)
                {
                    continue;
                }
                object value = field.GetValue(from);
                if (value is Object o && map.TryGetValue(o, out Object counterpart))
                {
                    value = counterpart;
                }
                else if (value is Material m)
                {
                    value = new Material { color = m.color };
                }
                else if (value is Array array)
                {
                    value = array.Clone();
                }
                field.SetValue(to, value);
            }
        }
    }

    public static class Application
    {
        public static int loadedLevel => Engine.loadedLevel;

        public static void LoadLevel(int index) => Engine.LoadScene(index);

        public static void LoadLevel(string name) => Engine.LoadScene(name);

        /// <summary>
        /// Quit only sets a flag that the host checks, unlike Unity, where a built player closes.
        /// </summary>
        public static void Quit() => Engine.quit = true;
    }

    public static class Time
    {
        public static float timeScale = 1;

        /// <summary>
        /// Scaled seconds since the start.
        /// </summary>
        public static float time { get; internal set; }

        public static float deltaTime => timeScale / 60f;
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    /// <summary>
    /// The host sets the fields for the coming frame; presses and releases last one frame.
    /// </summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseHeld, mouseDown, mouseUp;
        public static KeyCode keyDown;

        public static bool GetKeyDown(KeyCode key) => key == keyDown;

        /// <summary>
        /// Only button 0 is modelled, so other buttons always read false, unlike Unity, which
        /// reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;

        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;

        internal static void EndFrame()
        {
            mouseDown = mouseUp = false;
            keyDown = KeyCode.None;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 1080 by 1920 here, unlike Unity, which reports the real display.
        /// </summary>
        public static int width => 1080;

        public static int height => 1920;
    }

    /// <summary>
    /// Orthographic, looking at the xy plane from where it stands.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// This stub takes the first active object holding a Camera, unlike Unity, which returns
        /// the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public float aspect => (float)Screen.width / Screen.height;

        float PixelsPerUnit => Screen.height / (2 * orthographicSize);

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 at = transform.position;
            return new Vector3(at.x + (p.x - Screen.width / 2f) / PixelsPerUnit, at.y + (p.y - Screen.height / 2f) / PixelsPerUnit, 0);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 at = transform.position;
            return new Vector3((p.x - at.x) * PixelsPerUnit + Screen.width / 2f, (p.y - at.y) * PixelsPerUnit + Screen.height / 2f, 0);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Handheld
    {
        public static void Vibrate() => Console.WriteLine("[vibrate]");
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) => random.Next(min, max);
    }

    /// <summary>
    /// Kept in PlayerPrefs.txt beside the program, one key=value a line, written on each change.
    /// </summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Prefs live in a text file beside the program and are written on every change. Unity
        /// instead keeps them in platform storage and writes them on Save or quit.
        /// </summary>
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values => values ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;

        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        static void Save() => File.WriteAllLines(file, Values.Select(p => p.Key + "=" + p.Value));
    }

    public class TextAsset : Object
    {
        public string text;

        public override string ToString() => text;
    }

    public static class Resources
    {
        /// <summary>
        /// Reads Resources/path.json beside the program; null when it is missing.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            // Only a .json file is read and the type is ignored, unlike Unity, which loads an
            // asset of the given type from any Resources folder.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            return File.Exists(file) ? new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } : null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}
