// Stand-in for the Unity engine (UnityEngine): the objects, components and calls that the game's
// scripts use, and the host's part that Unity's player does (Host): frames, script messages,
// coroutines, trigger boxes, audio time and scene loads. Nothing draws, no sound device, no real
// physics: transforms ignore their parents' scale.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

#pragma warning disable 660, 661
namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // as in Unity, a destroyed object counts as null
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        internal Object Clone() => (Object)MemberwiseClone();

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = Host.Copy(original, parent, copies);
            // references inside the copy point into the copy
            foreach (Component c in copies.Values.OfType<Component>())
            {
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.GetValue(c) is Object o && copies.TryGetValue(o, out Object inCopy)) f.SetValue(c, inCopy);
                }
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Host.Awaken(copy);
            return copy;
        }

        public static void Destroy(Object obj, float t = 0) => Host.doomed.Add((obj, Host.time + t));
        public static void DestroyImmediate(Object obj) => Host.Remove(obj);
        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws when a tag not defined
        /// in the project is set or searched for.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this, name = name };
            components.Add(transform);
            Host.objects.Add(this);
        }

        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Host.Awaken(this);
        }

        public bool CompareTag(string t) => tag == t;
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this, name = name };
            components.Add(c);
            Host.Awaken(this);
            return c;
        }

        public static GameObject FindWithTag(string t) => Host.objects.Find(g => g.tag == t && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public bool CompareTag(string t) => gameObject.CompareTag(t);
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        Transform up;
        internal List<Transform> children = new List<Transform>();

        // as in Unity, a new parent keeps the world position and rotation
        public Transform parent
        {
            get => up;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                up?.children.Remove(this);
                up = value;
                up?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            get => up is null ? localPosition : up.position + up.rotation * localPosition;
            set => localPosition = up is null ? value : Quaternion.Inverse(up.rotation) * (value - up.position);
        }

        public Quaternion rotation
        {
            get => up is null ? localRotation : up.rotation * localRotation;
            set => localRotation = up is null ? value : Quaternion.Inverse(up.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        // in the object's own space, as Unity's defaults
        public void Translate(Vector3 v) => position += rotation * v;
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        internal List<(IEnumerator routine, double at)> routines = new List<(IEnumerator, double)>();

        /// <summary>
        /// Returns nothing here, while Unity's StartCoroutine returns a Coroutine handle.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Host.Resume(this, routine);
        public void Invoke(string methodName, float time) => StartCoroutine(Later(methodName, time));

        IEnumerator Later(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Host.Send(this, methodName);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    // a box of this size around the object's position
    public class Collider : Component
    {
        /// <summary>
        /// Unity's Collider has no size; its BoxCollider does, with a center too. Here every
        /// collider is a box centred on the position, turned by neither rotation nor scale.
        /// </summary>
        public Vector3 size = Vector3.one;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Color[] colors = new Color[0];
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    // plays nothing: prints what it would play, and its time runs while it plays
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop, mute;
        public float time;
        bool paused;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (!paused) time = 0;
            paused = false;
            isPlaying = true;
            if (!mute) Host.print("music: " + clip.name);
        }

        public void Stop()
        {
            isPlaying = paused = false;
            time = 0;
        }

        public void Pause()
        {
            paused = isPlaying;
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip c)
        {
            if (!mute) Host.print("sound: " + c.name);
        }

        internal void Advance(float dt)
        {
            if (!isPlaying) return;
            time += dt;
            if (time < clip.length) return;
            if (loop) time -= clip.length;
            else Stop();
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class HideInInspector : Attribute { }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public enum KeyCode { None, Escape }

    // set by the host for one frame
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseDown, mouseUp;
        public static KeyCode keyDown;

        /// <summary>
        /// Only button 0 is tracked; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        public static bool GetKeyDown(KeyCode key) => key == keyDown;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    // kept in memory and in the file the host opens, one key=value a line
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string file;

        public static void Open(string path)
        {
            file = path;
            values.Clear();
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                int i = line.IndexOf('=');
                if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
            }
        }

        public static int GetInt(string key) => values.TryGetValue(key, out string v) ? int.Parse(v) : 0;
        public static float GetFloat(string key) => values.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : 0;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetFloat(string key, float value) => Set(key, value.ToString(CultureInfo.InvariantCulture));

        static void Set(string key, string value)
        {
            values[key] = value;
            // Every set rewrites the whole file at once, while Unity keeps changes in memory until
            // PlayerPrefs.Save or the application quits.
            if (file != null) File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    // the host's part: what Unity's player does around the scripts
    public static class Host
    {
        // the live objects, in the order they were made
        public static List<GameObject> objects = new List<GameObject>();
        // where sounds, ads and script errors go
        public static Action<string> print = Console.WriteLine;
        internal static double time;
        internal static List<(Object obj, double at)> doomed = new List<(Object, double)>();
        internal static int sceneToLoad = -1;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // runs the frames of the given seconds at Application.targetFrameRate, one frame at least
        public static void Run(float seconds)
        {
            float rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
            for (int i = Math.Max(1, (int)Math.Round(seconds * rate)); i > 0; i--) Frame(1 / rate);
        }

        static void Frame(float dt)
        {
            time += dt;
            Time.deltaTime = dt;
            Time.timeSinceLevelLoad += dt;
            // scripts that a Start turns on get their Start in the same frame
            for (List<MonoBehaviour> todo; (todo = Scripts().Where(s => !s.started).ToList()).Count > 0;)
            {
                foreach (MonoBehaviour s in todo)
                {
                    s.started = true;
                    Send(s, "Start");
                }
            }
            // Bodies move once per rendered frame with no gravity or collision, unlike Unity,
            // which steps physics at a fixed timestep and applies gravity by default.
            foreach (Rigidbody b in Live<Rigidbody>()) b.transform.position += b.velocity * dt;
            Triggers();
            foreach (MonoBehaviour s in Scripts().Where(s => s.started)) Send(s, "Update");
            foreach (MonoBehaviour s in Scripts().Where(s => s.started))
            {
                foreach (var r in s.routines.Where(r => r.at <= time + 1e-4).ToList())
                {
                    s.routines.Remove(r);
                    Resume(s, r.routine);
                }
            }
            foreach (MonoBehaviour s in Scripts().Where(s => s.started)) Send(s, "LateUpdate");
            foreach (AudioSource a in Live<AudioSource>()) a.Advance(dt);
            foreach (var d in doomed.Where(d => d.at <= time + 1e-4).ToList())
            {
                doomed.Remove(d);
                Remove(d.obj);
            }
            Input.mouseDown = Input.mouseUp = false;
            Input.keyDown = KeyCode.None;
            if (sceneToLoad >= 0) Load(sceneToLoad);
        }

        static List<T> Live<T>() where T : Component => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();
        static IEnumerable<MonoBehaviour> Scripts() => Live<MonoBehaviour>().Where(s => s && s.gameObject.activeInHierarchy);

        // OnTriggerEnter to both sides when two boxes start to overlap
        static void Triggers()
        {
            List<Collider> cs = Live<Collider>();
            Vector3[] at = cs.Select(c => c.transform.position).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cs.Count; i++)
            {
                for (int j = i + 1; j < cs.Count; j++)
                {
                    Vector3 d = at[i] - at[j], s = (cs[i].size + cs[j].size) / 2;
                    if (Math.Abs(d.x) >= s.x || Math.Abs(d.y) >= s.y || Math.Abs(d.z) >= s.z) continue;
                    now.Add((cs[i], cs[j]));
                    if (touching.Contains((cs[i], cs[j]))) continue;
                    // Any two overlapping boxes trigger here, while Unity sends OnTriggerEnter
                    // only when one of them is a trigger and at least one has a Rigidbody.
                    Trigger(cs[i], cs[j]);
                    Trigger(cs[j], cs[i]);
                }
            }
            touching = now;
        }

        static void Trigger(Collider c, Collider other)
        {
            if (!c || !other) return;
            foreach (MonoBehaviour s in c.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(s, "OnTriggerEnter", other);
        }

        // calls a script's message by name, as Unity does; an exception is printed and play goes on
        internal static void Send(MonoBehaviour s, string message, params object[] args)
        {
            if (!methods.TryGetValue((s.GetType(), message), out MethodInfo m))
            {
                m = s.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(s.GetType(), message)] = m;
            }
            try
            {
                m?.Invoke(s, args);
            }
            catch (TargetInvocationException e)
            {
                Error(e.InnerException, s, message);
            }
        }

        static void Error(Exception e, MonoBehaviour s, string message) => print($"{e.GetType().Name} in {s.GetType().Name}.{message}: {e.Message}");

        internal static void Resume(MonoBehaviour s, IEnumerator routine)
        {
            try
            {
                if (routine.MoveNext()) s.routines.Add((routine, time + (routine.Current is WaitForSeconds w ? w.seconds : 0)));
            }
            catch (Exception e)
            {
                Error(e, s, "coroutine");
            }
        }

        // Awake for each script of an active object that has not had it
        internal static void Awaken(GameObject g)
        {
            if (!g || !g.activeInHierarchy) return;
            foreach (MonoBehaviour s in g.components.OfType<MonoBehaviour>().Where(s => !s.awoken).ToList())
            {
                s.awoken = true;
                Send(s, "Awake");
            }
            foreach (Transform child in g.transform.children.ToList()) Awaken(child.gameObject);
        }

        internal static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                Component k = (Component)c.Clone();
                k.gameObject = copy;
                if (k is MonoBehaviour s)
                {
                    s.awoken = s.started = false;
                    s.routines = new List<(IEnumerator, double)>();
                }
                copy.components.Add(k);
                copies[c] = k;
            }
            foreach (Transform child in original.transform.children) Copy(child.gameObject, copy.transform, copies);
            return copy;
        }

        // destroys at once, children too, with OnDestroy for the scripts that had Awake
        internal static void Remove(Object o)
        {
            if (!o) return;
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToList()) Remove(child.gameObject);
                foreach (Component c in g.components.ToList()) Remove(c);
                g.transform.parent?.children.Remove(g.transform);
                objects.Remove(g);
            }
            else if (o is Component c)
            {
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour s && s.awoken) Send(s, "OnDestroy");
            }
            o.destroyed = true;
        }

        // destroys the scene's objects but those kept by DontDestroyOnLoad, then builds the scene
        public static void Load(int index)
        {
            foreach (GameObject g in objects.Where(g => g.transform.parent is null && !g.kept).ToList()) Remove(g);
            sceneToLoad = -1;
            SceneManager.active = index;
            Time.timeSinceLevelLoad = 0;
            SceneManager.scenes[index].build();
        }

        // a new start: every object goes, kept ones too, and the frame rate is the platform's
        public static void Reset()
        {
            foreach (GameObject g in objects.ToList()) Remove(g);
            doomed.Clear();
            sceneToLoad = -1;
            Application.targetFrameRate = -1;
        }
    }
}
