// Stand-in for the Unity engine, which is not rebuilt: only the members that the game's scripts,
// the example host and the tests call, run the way Unity runs them. RunFrame and levelToLoad are
// the host's own calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static implicit operator bool(Object o) => o != null;

        public static T FindObjectOfType<T>() where T : Object =>
            GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only sets the flag: Unity sends OnEnable or OnDisable at once, while here nothing runs,
        /// and a newly active script gets Start at the next RunFrame.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            // Unity runs Awake and OnEnable inside AddComponent; this stub sends nothing, and
            // Start comes only with the next RunFrame.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        // Itself and its active descendants, as Unity's default does.
        public T[] GetComponentsInChildren<T>() => transform.Active().SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();

        // Calls the method, private ones too, on every script of the object; an inactive object gets nothing.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            // The options argument is ignored: with RequireReceiver, Unity logs an error when no
            // script has the method, while this stub stays silent.
            if (activeInHierarchy)
            {
                foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToArray())
                {
                    script.Call(methodName, value);
                }
            }
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component { }

    // World position and rotation follow the parent; setting parent keeps the world place.
    public class Transform : Component
    {
        Vector3 localPosition;
        Quaternion localRotation = Quaternion.identity;
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
            set => localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        /// <summary>
        /// Matches only a direct child's exact name; Unity's Find also takes a slash-separated path
        /// to deeper children.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);

        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);

        internal IEnumerable<Transform> Active() => children.Where(c => c.gameObject.activeSelf).SelectMany(c => c.Active()).Prepend(this);
    }

    public class MonoBehaviour : Behaviour
    {
        class Routine
        {
            public IEnumerator body;
            public string invoked;
            public float wait;
            public int frame;
        }

        readonly List<Routine> routines = new List<Routine>();
        bool started;

        internal void Call(string method, object value = null)
        {
            MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
        }

        internal void Begin()
        {
            if (!started)
            {
                started = true;
                Call("Start");
            }
        }

        // Runs the routine up to its first yield at once.
        public void StartCoroutine(IEnumerator routine) => Run(routine, null);

        // Unity's string overload stops only routines started by name; the scripts start every
        // routine from an IEnumerator, so it stops none of them.
        public void StopCoroutine(string methodName) { }

        public void Invoke(string methodName, float time) => Run(Invoking(methodName, time, -1), methodName);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Run(Invoking(methodName, time, repeatRate), methodName);
        public void CancelInvoke() => routines.RemoveAll(r => r.invoked != null);
        public void CancelInvoke(string methodName) => routines.RemoveAll(r => r.invoked == methodName);

        IEnumerator Invoking(string methodName, float time, float repeatRate)
        {
            yield return new WaitForSeconds(time);
            while (true)
            {
                Call(methodName);
                if (repeatRate < 0)
                {
                    yield break;
                }
                yield return new WaitForSeconds(repeatRate);
            }
        }

        void Run(IEnumerator body, string invoked)
        {
            Routine r = new Routine { body = body, invoked = invoked, frame = Application.frameCount };
            routines.Add(r);
            Advance(r);
        }

        // A routine that cancels itself while it runs is already out of the list.
        void Advance(Routine r)
        {
            if (!r.body.MoveNext())
            {
                routines.Remove(r);
            }
            else
            {
                r.wait = (r.body.Current as WaitForSeconds)?.seconds ?? 0;
            }
        }

        // Resumes, from the frame after they started, the routines whose wait is over.
        internal void Tick()
        {
            foreach (Routine r in routines.ToArray())
            {
                if (r.frame < Application.frameCount && routines.Contains(r) && (r.wait -= Time.deltaTime) <= 0)
                {
                    Advance(r);
                }
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        /// <summary>
        /// A field the host sets each frame; Unity's deltaTime is read-only.
        /// </summary>
        public static float deltaTime;
        public static float timeScale = 1f;
    }

    public static class Application
    {
        // The scene that LoadLevel asks the host to load next.
        public static string levelToLoad;
        internal static int frameCount;

        // Ends the current scene's objects.
        public static void LoadLevel(string name)
        {
            // Unity keeps the old scene's objects until the load takes place after the calling
            // script; here they leave FindObjectOfType and RunFrame at once, and nothing new
            // exists until the host calls Load.
            GameObject.scene.Clear();
            levelToLoad = name;
        }

        // One frame of the player loop: Start for the scripts not yet started, then Update, the
        // routines and invokes, and LateUpdate; a script activated meanwhile starts before its first call.
        public static void RunFrame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Each(script => { });
            Each(script => script.Call("Update"));
            Each(script => script.Tick());
            Each(script => script.Call("LateUpdate"));
        }

        static void Each(Action<MonoBehaviour> step)
        {
            foreach (MonoBehaviour script in GameObject.scene.SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray())
            {
                if (script.gameObject.activeInHierarchy)
                {
                    script.Begin();
                    step(script);
                }
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    // Kept in PlayerPrefs.txt beside the program, one "key=value" a line.
    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, int> prefs;

        static Dictionary<string, int> Prefs => prefs ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static int GetInt(string key) => Prefs.TryGetValue(key, out int value) ? value : 0;

        public static void SetInt(string key, int value)
        {
            Prefs[key] = value;
            // Writes the file on each SetInt, whereas Unity writes its store on quit or
            // PlayerPrefs.Save.
            File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value));
        }

        public static void DeleteAll()
        {
            Prefs.Clear();
            File.Delete(file);
        }
    }

    public class Camera : Behaviour
    {
        public float far = 1000f;

        public static Camera main =>
            GameObject.scene.Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public class Collider : Component { }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class AnimationState
    {
        public string name;
        public float speed = 1f;
        public float time;
        public float length;
        /// <summary>
        /// Nothing advances time here: in Unity a played clip runs to its length and, in the
        /// default wrap mode, stops, while in this stub a state stays enabled until another Play.
        /// </summary>
        public bool enabled;
    }

    public class Animation : Behaviour
    {
        readonly List<AnimationState> states = new List<AnimationState>();

        public AnimationState this[string name] => states.Find(s => s.name == name);

        public void AddClip(AnimationClip clip, string newName) => states.Add(new AnimationState { name = newName, length = clip.length });

        // The first clip added is the default one.
        public void Play() => Play(states[0].name);

        // Stops the other clips, as Unity's default play mode does.
        public void Play(string animation) => states.ForEach(s => s.enabled = s.name == animation);
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Stays true until Stop, whereas Unity's isPlaying turns false when a non-looping clip
        /// ends.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        // The upper bound is left out.
        public static int Range(int min, int max) => random.Next(min, max);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
}
