// Stand-in for the Unity engine (UnityEngine): the game objects, components, transforms, the player
// loop with its coroutines and invokes, PlayerPrefs, Resources and Application members that the
// game's scripts call. Written from those callers so the scripts run without the engine; there is
// no renderer, so sprites, sounds and screenshots are blank placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
}

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height)
        {
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 one { get { return new Vector2(1, 1); } }

        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", x, y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Vector2 size { get { return new Vector2(width, height); } }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1); } }
    }

    public static class Mathf
    {
        public static float Clamp01(float value)
        {
            return value < 0 ? 0 : value > 1 ? 1 : value;
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>
        /// Here the result stays below max, while Unity's float Range can return max itself.
        /// </summary>
        public static float Range(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Time
    {
        /// <summary>
        /// The loop here sets this to a fixed 1/30 of a second each frame, while in Unity it is
        /// read-only and measures how long the last frame really took.
        /// </summary>
        public static float deltaTime;
    }

    /// <summary>
    /// Base of everything the scene holds. A destroyed object stays referenced but is out of the
    /// scene and the loop.
    /// </summary>
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// Returns just the name here; Unity's Object.ToString adds the type in brackets after it.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Copies a GameObject with its children and components; references inside the copy point
        /// at the copies, and the copy's behaviours wake at once.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            Dictionary<object, object> copies = new Dictionary<object, object>();
            // Only a GameObject can be copied here, and anything else fails the cast; Unity also
            // accepts a component, copies its whole GameObject and returns the copied component.
            GameObject copy = ((GameObject)(Object)original).Copy(copies);
            copy.name = original.name + "(Clone)";
            foreach (Component component in copies.Values.OfType<Component>())
            {
                component.PointAtCopies(copies);
            }
            foreach (Component component in copies.Values.OfType<Component>())
            {
                // Every copied behaviour is woken here, even on an inactive object, whereas Unity
                // runs Awake only once the object is active.
                component.Wake();
            }
            return (T)(Object)copy;
        }

        /// <summary>
        /// Destruction takes effect at once here, while Unity defers it to the end of the frame;
        /// for a component Unity also removes it from its GameObject, which this only flags.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject gameObject = obj as GameObject;
            if (gameObject != null)
            {
                gameObject.SetActive(false);
                gameObject.transform.SetParent(null);
                gameObject.MarkDestroyed();
            }
            obj.destroyed = true;
        }

        internal Object CloneObject()
        {
            return (Object)MemberwiseClone();
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal bool isAsset;
        private bool active = true;
        private readonly List<Component> components = new List<Component>();

        /// <summary>
        /// A new object gets a RectTransform here, while Unity gives a plain Transform to an object
        /// made this way.
        /// </summary>
        public GameObject(string name) : this(name, new RectTransform())
        {
        }

        private GameObject(string name, Transform transform)
        {
            this.name = name;
            this.transform = transform;
            AttachComponent(transform);
            all.Add(this);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                return active && !isAsset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
            }
        }

        /// <summary>
        /// Deactivating stops the coroutines of every behaviour under this object, as in Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            if (!value)
            {
                // Only coroutines stop here; Unity also calls OnDisable on these behaviours.
                foreach (MonoBehaviour behaviour in GetComponentsInChildren<MonoBehaviour>(true))
                {
                    PlayerLoop.StopCoroutines(behaviour);
                }
            }
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            AttachComponent(component);
            // Awake runs here even on an inactive object; Unity waits until the object is active.
            component.Wake();
            return component;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            CollectComponents(found, includeInactive);
            return found.ToArray();
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in transform.children)
            {
                foreach (GameObject descendant in child.gameObject.SelfAndDescendants())
                {
                    yield return descendant;
                }
            }
        }

        private void CollectComponents<T>(List<T> found, bool includeInactive)
        {
            if (!active && !includeInactive)
            {
                return;
            }
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children)
            {
                child.gameObject.CollectComponents(found, includeInactive);
            }
        }

        private void AttachComponent(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        internal GameObject Copy(Dictionary<object, object> copies)
        {
            GameObject copy = new GameObject(name, (Transform)transform.CloneObject());
            copy.active = active;
            copies[this] = copy;
            copies[transform] = copy.transform;
            foreach (Component component in components.Where(c => c != transform))
            {
                // The clone keeps every field of the original, private runtime state included;
                // Unity copies only serialized fields and gives the rest their initial values.
                Component componentCopy = (Component)component.CloneObject();
                copy.AttachComponent(componentCopy);
                copies[component] = componentCopy;
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Copy(copies);
            }
            return copy;
        }

        internal void MarkDestroyed()
        {
            foreach (GameObject gameObject in SelfAndDescendants().ToList())
            {
                gameObject.destroyed = true;
                all.Remove(gameObject);
                foreach (Component component in gameObject.components)
                {
                    component.destroyed = true;
                    PlayerLoop.StopCoroutines(component);
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        internal virtual void Wake()
        {
        }

        /// <summary>
        /// Points the fields of a copied component at the copies of what they referenced; lists of
        /// objects become new lists and events start with no runtime listeners.
        /// </summary>
        internal void PointAtCopies(Dictionary<object, object> copies)
        {
            for (Type type = GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(this);
                    if (value == null)
                    {
                        continue;
                    }
                    if (copies.ContainsKey(value))
                    {
                        field.SetValue(this, copies[value]);
                    }
                    else if (value is Events.UnityEventBase)
                    {
                        field.SetValue(this, Activator.CreateInstance(value.GetType()));
                    }
                    else if (value is IList list && field.FieldType.IsGenericType && typeof(Object).IsAssignableFrom(field.FieldType.GetGenericArguments()[0]))
                    {
                        IList listCopy = (IList)Activator.CreateInstance(field.FieldType);
                        foreach (object item in list)
                        {
                            listCopy.Add(item != null && copies.ContainsKey(item) ? copies[item] : item);
                        }
                        field.SetValue(this, listCopy);
                    }
                }
            }
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public int childCount { get { return children.Count; } }

        /// <summary>
        /// The local position is kept, so the world position moves with the new parent; Unity's
        /// SetParent keeps the world position by default and changes the local one.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Local to world space through the parents' positions and scales (rotation is not
        /// modelled).
        /// </summary>
        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 inParent = localPosition + Vector3.Scale(localScale, position);
            return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 inParent = parentTransform == null ? position : parentTransform.InverseTransformPoint(position);
            Vector3 offset = inParent - localPosition;
            return new Vector3(offset.x / localScale.x, offset.y / localScale.y, offset.z / localScale.z);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);

        /// <summary>
        /// With the anchors at the parent's centre, the anchored position is the local position.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect
        {
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// Its Awake, Start and Update are found by name and called by the player loop.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal override void Wake()
        {
            started = false;
            PlayerLoop.behaviours.Add(this);
            PlayerLoop.Call(this, "Awake");
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            PlayerLoop.coroutines.Add(coroutine);
            PlayerLoop.Advance(coroutine);
            return coroutine;
        }

        public void Invoke(string methodName, float time)
        {
            InvokeRepeating(methodName, time, 0);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            PlayerLoop.invokes.Add(new PlayerLoop.Invocation { owner = this, methodName = methodName, at = PlayerLoop.time + time, repeatRate = repeatRate });
        }

        public void CancelInvoke()
        {
            PlayerLoop.invokes.RemoveAll(invocation => invocation.owner == this);
        }
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class WaitUntil
    {
        internal Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitFor;
        internal double resumeAt;
        internal int yieldFrame;
        internal bool done;
    }

    /// <summary>
    /// The engine's frame loop, driven by the host: each frame runs Start for behaviours that are
    /// new and active, then Update, due invokes, resumed coroutines and, last, the coroutines
    /// waiting for the end of the frame.
    /// </summary>
    public static class PlayerLoop
    {
        public const float FrameTime = 1f / 30f;

        internal class Invocation
        {
            internal MonoBehaviour owner;
            internal string methodName;
            internal double at;
            internal float repeatRate;
        }

        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Action> endOfFrameActions = new List<Action>();
        internal static double time;
        private static int frame;

        /// <summary>
        /// Empties the scene, the loop and the registered assets, so a new scene can be built.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in GameObject.all.ToList())
            {
                gameObject.MarkDestroyed();
            }
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            endOfFrameActions.Clear();
            Resources.registered.Clear();
        }

        /// <summary>
        /// The roots of the scene, in the order they were made.
        /// </summary>
        public static List<GameObject> Roots()
        {
            return GameObject.all.Where(gameObject => gameObject.transform.parent == null && !gameObject.isAsset).ToList();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
            {
                Step();
            }
        }

        public static void Step()
        {
            frame++;
            Time.deltaTime = FrameTime;
            time += FrameTime;

            List<MonoBehaviour> live = behaviours.Where(IsLive).ToList();
            foreach (MonoBehaviour behaviour in live.Where(b => !b.started))
            {
                behaviour.started = true;
                IEnumerator routine = Call(behaviour, "Start") as IEnumerator;
                if (routine != null)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
            foreach (MonoBehaviour behaviour in live.Where(IsLive))
            {
                Call(behaviour, "Update");
            }

            foreach (Invocation invocation in invokes.Where(i => i.at <= time + 1e-6).ToList())
            {
                if (!invokes.Contains(invocation))
                {
                    continue;
                }
                if (invocation.repeatRate > 0)
                {
                    invocation.at += invocation.repeatRate;
                }
                else
                {
                    invokes.Remove(invocation);
                }
                Call(invocation.owner, invocation.methodName);
            }

            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (!coroutine.done && !(coroutine.waitFor is WaitForEndOfFrame) && coroutine.yieldFrame < frame && IsDue(coroutine))
                {
                    Advance(coroutine);
                }
            }
            foreach (Coroutine coroutine in coroutines.Where(c => c.waitFor is WaitForEndOfFrame).ToList())
            {
                if (!coroutine.done)
                {
                    Advance(coroutine);
                }
            }
            foreach (Action action in endOfFrameActions.ToList())
            {
                endOfFrameActions.Remove(action);
                action();
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(Component owner)
        {
            foreach (Coroutine coroutine in coroutines.Where(c => c.owner == owner))
            {
                coroutine.done = true;
            }
            if (owner.destroyed)
            {
                invokes.RemoveAll(invocation => invocation.owner == owner);
            }
        }

        internal static void Advance(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
            {
                coroutine.done = true;
                return;
            }
            coroutine.waitFor = coroutine.routine.Current;
            coroutine.yieldFrame = frame;
            WaitForSeconds wait = coroutine.waitFor as WaitForSeconds;
            if (wait != null)
            {
                coroutine.resumeAt = time + wait.seconds;
            }
        }

        internal static object Call(MonoBehaviour behaviour, string methodName)
        {
            MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return method == null ? null : method.Invoke(behaviour, null);
        }

        private static bool IsLive(MonoBehaviour behaviour)
        {
            return !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        private static bool IsDue(Coroutine coroutine)
        {
            if (coroutine.waitFor is WaitForSeconds)
            {
                return time >= coroutine.resumeAt - 1e-6;
            }
            if (coroutine.waitFor is WaitUntil)
            {
                return ((WaitUntil)coroutine.waitFor).predicate();
            }
            if (coroutine.waitFor is Coroutine)
            {
                return ((Coroutine)coroutine.waitFor).done;
            }
            return true;
        }
    }

    public class TextAsset : Object
    {
        private readonly string text;

        public TextAsset(string text)
        {
            this.text = text;
        }

        public override string ToString()
        {
            return text;
        }
    }

    /// <summary>
    /// Loads a text file from the output's Resources folder, or an object the host registered
    /// under that path.
    /// </summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        /// <summary>
        /// Registers a prefab or asset; a registered GameObject stays out of the scene and the
        /// loop, and only its copies live.
        /// </summary>
        public static void Register(string path, Object asset)
        {
            GameObject prefab = asset as GameObject;
            if (prefab != null)
            {
                prefab.isAsset = true;
            }
            registered[path] = asset;
        }

        public static Object Load(string path)
        {
            if (registered.ContainsKey(path))
            {
                return registered[path];
            }
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
    }

    /// <summary>
    /// Keeps key=value lines in PlayerPrefs.txt under Application.persistentDataPath, written at
    /// every change.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string loadedFile;
        private static Dictionary<string, string> values;

        private static Dictionary<string, string> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                if (file != loadedFile)
                {
                    loadedFile = file;
                    values = new Dictionary<string, string>();
                    if (File.Exists(file))
                    {
                        foreach (string line in File.ReadAllLines(file).Where(l => l.Contains("=")))
                        {
                            values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
                        }
                    }
                }
                return values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return HasKey(key) && int.TryParse(Values[key], out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return HasKey(key) ? Values[key] : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            // Every change is written to the file here; Unity keeps changes in memory until Save
            // is called or the application quits.
            Save();
        }

        public static void Save()
        {
            Dictionary<string, string> saved = Values;
            File.WriteAllLines(loadedFile, saved.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    public static class Application
    {
        /// <summary>
        /// GAME_DATA_PATH when set, else the user's local application data folder.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WordPuzzle");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// The device would open its store or browser; here the address is printed.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("Application.OpenURL: " + url);
        }

        /// <summary>
        /// Writes a blank 1x1 PNG, the renderer's stand-in, at the end of the frame.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            string file = Path.Combine(persistentDataPath, filename);
            PlayerLoop.endOfFrameActions.Add(() => File.WriteAllBytes(file, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=")));
        }
    }

    /// <summary>
    /// A named blank placeholder with a size.
    /// </summary>
    public class Sprite : Object
    {
        public Rect rect;

        /// <summary>
        /// Unity sprites have no public constructor and are made with Sprite.Create; this one takes
        /// only a name and a size.
        /// </summary>
        public Sprite(string name, float width = 100, float height = 100)
        {
            this.name = name;
            rect = new Rect(0, 0, width, height);
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    /// <summary>
    /// The speaker: prints what it plays.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying stays true until Stop here; in Unity it turns false when a non-looping
            // clip ends.
            isPlaying = true;
            Console.WriteLine("AudioSource: play " + clip);
        }

        public void Stop()
        {
            isPlaying = false;
            Console.WriteLine("AudioSource: stop " + clip);
        }

        public void PlayOneShot(AudioClip oneShotClip)
        {
            Console.WriteLine("AudioSource: play one shot " + oneShotClip);
        }
    }

    public class Animator : Behaviour
    {
        public string stateName;

        public void Play(string stateName, int layer, float normalizedTime)
        {
            // Only the state name is recorded here; Unity's Animator starts playing that state.
            this.stateName = stateName;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T>(T arg);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction listener in listeners.ToList())
            {
                listener();
            }
        }
    }

    public class UnityEvent<T> : UnityEventBase
    {
        private readonly List<UnityAction<T>> listeners = new List<UnityAction<T>>();

        public void AddListener(UnityAction<T> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T arg)
        {
            foreach (UnityAction<T> listener in listeners.ToList())
            {
                listener(arg);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        private float fill = 1;

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }

        public void SetNativeSize()
        {
            if (sprite != null)
            {
                ((RectTransform)transform).sizeDelta = sprite.rect.size;
            }
        }
    }

    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class ScrollRect : Behaviour
    {
        public bool vertical = true;
        public RectTransform content;
        public RectTransform viewport;
        public Events.UnityEvent<Vector2> onValueChanged = new Events.UnityEvent<Vector2>();
        private Vector2 position;

        /// <summary>
        /// Where the content, a child of the viewport, stands in it on each axis where it is
        /// larger: 0 with their bottom (left) edges together, 1 with their top (right) edges
        /// together. An axis where the content is no larger keeps the value set.
        /// </summary>
        public Vector2 normalizedPosition
        {
            get
            {
                if (content == null || viewport == null)
                {
                    return position;
                }
                Rect contentRect = content.rect;
                Rect viewRect = viewport.rect;
                return new Vector2(
                    contentRect.width > viewRect.width ? (viewRect.x - content.localPosition.x - contentRect.x) / (contentRect.width - viewRect.width) : position.x,
                    contentRect.height > viewRect.height ? (viewRect.y - content.localPosition.y - contentRect.y) / (contentRect.height - viewRect.height) : position.y);
            }
            set
            {
                Vector2 previous = normalizedPosition;
                position = value;
                if (content != null && viewport != null)
                {
                    Rect contentRect = content.rect;
                    Rect viewRect = viewport.rect;
                    content.localPosition = new Vector3(
                        contentRect.width > viewRect.width ? viewRect.x - contentRect.x - value.x * (contentRect.width - viewRect.width) : content.localPosition.x,
                        contentRect.height > viewRect.height ? viewRect.y - contentRect.y - value.y * (contentRect.height - viewRect.height) : content.localPosition.y,
                        content.localPosition.z);
                }
                if (previous.x != value.x || previous.y != value.y)
                {
                    onValueChanged.Invoke(value);
                }
            }
        }

        public float verticalNormalizedPosition
        {
            get { return normalizedPosition.y; }
            set { normalizedPosition = new Vector2(normalizedPosition.x, value); }
        }
    }

    public class Slider : Behaviour
    {
        public Events.UnityEvent<float> onValueChanged = new Events.UnityEvent<float>();
        private float current;

        public float value
        {
            get { return current; }
            // Nothing is clamped here; Unity keeps a slider's value between its minValue and
            // maxValue, which are 0 and 1 by default.
            set
            {
                if (current != value)
                {
                    current = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}
