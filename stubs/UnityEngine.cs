// Plain stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.Video and
// UnityEngine.SceneManagement), not Unity itself: only the members that the game and its example
// call, run by one simple player loop (Engine), printing a line for what a player would see or hear.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The stand-in's player loop: the scene builders the host registers by build index, the
    /// loaded scene's objects, behaviours and coroutines, and one frame at a time.
    /// </summary>
    public static class Engine
    {
        // A binary fraction, so that times add up exactly and a lerp ends on its target.
        public const float frameTime = 1f / 64;
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static readonly Queue<KeyCode> keys = new Queue<KeyCode>();
        public static bool quit;

        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frameCount;
        internal static int? sceneToLoad;
        internal static bool loading;

        /// <summary>
        /// Ends the scene loaded (OnDestroy, its coroutines stop, its objects are gone) and builds
        /// the one registered for index.
        /// </summary>
        public static void Load(int index)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                // OnDestroy is called here on every behaviour, even one whose object never became
                // active; Unity calls it only for objects that were once active.
                Call(behaviour, "OnDestroy");
            }
            behaviours.Clear();
            coroutines.Clear();
            objects.Clear();
            Print("scene " + index);
            loading = true;
            scenes[index]();
            loading = false;
        }

        public static void Frame()
        {
            frameCount++;
            Time.deltaTime = frameTime;
            Time.time += frameTime;
            // Only one key counts as down per frame here; Unity can report several keys pressed in
            // the same frame.
            Input.down = keys.Count > 0 ? keys.Dequeue() : KeyCode.None;

            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                // Awake and Start run here even for behaviours on inactive objects; Unity waits
                // until the object is activated.
                if (!behaviour.awake)
                {
                    behaviour.awake = true;
                    Call(behaviour, "Awake");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                // Update runs here when the object's own activeSelf is set; Unity also needs every
                // parent active and the behaviour enabled.
                if (behaviour.gameObject.activeSelf)
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutines.Contains(coroutine) && coroutine.ready)
                {
                    coroutine.Resume();
                }
            }

            if (sceneToLoad.HasValue)
            {
                int index = sceneToLoad.Value;
                sceneToLoad = null;
                Load(index);
            }
        }

        public static void Print(string line)
        {
            Console.WriteLine(line);
        }

        static void Call(MonoBehaviour behaviour, string method)
        {
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        None,
        Backspace,
        Return,
        Escape,
        Space,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow
    }

    public static class Input
    {
        internal static KeyCode down;

        public static bool GetKeyDown(KeyCode key)
        {
            return key != KeyCode.None && key == down;
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.Print("quit");
            Engine.quit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Print("log: " + message);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return random.Next(minInclusive, maxExclusive);
        }
    }

    public static class Mathf
    {
        public static float Abs(float value)
        {
            return Math.Abs(value);
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public static readonly Color white = new Color(1, 1, 1, 1);

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Vector3 extents => new Vector3(size.x / 2, size.y / 2, size.z / 2);

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class Object
    {
        public string name;

        public static T FindObjectOfType<T>() where T : Component
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// The loaded scene's components of type T, in the order their objects were made.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            // Inactive objects are found too here; Unity's FindObjectsOfType skips them by default
            // and promises no order.
            return Engine.objects.Select(gameObject => gameObject.GetComponent<T>()).Where(component => component != null).ToArray();
        }
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        /// <summary>
        /// Prints the change, except while a scene is built as its file holds it.
        /// </summary>
        public void SetActive(bool value)
        {
            if (value != activeSelf && !Engine.loading)
            {
                Engine.Print((value ? "shown: " : "hidden: ") + name);
            }
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // A new MonoBehaviour here waits for the next Frame for its Awake; Unity runs Awake
            // inside AddComponent when the object is active.
            return (T)Attach(new T());
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        internal GameObject Copy()
        {
            GameObject copy = new GameObject(name);
            copy.transform.position = transform.position;
            foreach (Component component in components.Where(component => !(component is Transform)))
            {
                copy.Attach(component.Copy());
            }
            return copy;
        }

        Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.behaviours.Add(behaviour);
            }
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    /// <summary>
    /// World position only; a parent is kept as a link, and setting it keeps the position.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 position { get; set; }
        public Transform parent { get; set; }
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Resume();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            Engine.coroutines.RemoveAll(coroutine => coroutine.owner == this);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// A running routine with the ones it yielded nested on top; it waits a frame at least, then
    /// for the time or the coroutine it yielded.
    /// </summary>
    public class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal bool done;
        readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
        int yieldFrame;
        float wakeTime;
        Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            routines.Push(routine);
        }

        internal bool ready => Engine.frameCount > yieldFrame && Time.time >= wakeTime && (waitFor == null || waitFor.done);

        internal void Resume()
        {
            while (routines.Count > 0)
            {
                IEnumerator routine = routines.Peek();
                if (!routine.MoveNext())
                {
                    routines.Pop();
                    continue;
                }
                if (routine.Current is IEnumerator nested)
                {
                    routines.Push(nested);
                    continue;
                }
                yieldFrame = Engine.frameCount;
                wakeTime = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
                waitFor = routine.Current as Coroutine;
                return;
            }
            done = true;
            Engine.coroutines.Remove(this);
        }
    }

    public class Sprite : Object
    {
        // What Unity reads off the sprite's bounds: its size in world units.
        public Vector2 size = new Vector2(1, 1);
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;

        public Bounds bounds => new Bounds(transform.position, new Vector3(sprite.size.x, sprite.size.y));
    }

    /// <summary>
    /// Plays no animation: there is no renderer here.
    /// </summary>
    public class Animator : Component
    {
        public static int StringToHash(string name)
        {
            // string.GetHashCode may differ from run to run here, while Unity's StringToHash gives
            // the same id for a name every time.
            return name.GetHashCode();
        }

        public void SetTrigger(int id)
        {
        }
    }

    public class Texture : Object
    {
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool playOnAwake = true;
        float playingUntil;

        public bool isPlaying => Time.time < playingUntil;

        public void Play()
        {
            Engine.Print("sound: " + clip.name);
            playingUntil = Time.time + clip.length;
        }

        public void PlayOneShot(AudioClip clip)
        {
            Engine.Print("sound: " + clip.name);
        }

        public void Stop()
        {
            playingUntil = 0;
        }

        public void Pause()
        {
            // Pause here simply ends playback, as Stop does; Unity's Pause keeps the playback
            // position for UnPause to resume from.
            Stop();
        }
    }

    public static class GUILayout
    {
        /// <summary>
        /// The label of the button that the host clicked, until a drawn button of that label takes
        /// the click.
        /// </summary>
        public static string clicked;

        public static bool Button(string text)
        {
            if (text != clicked)
            {
                return false;
            }
            clicked = null;
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        float fill = 1;

        public float fillAmount
        {
            get { return fill; }
            set { fill = Math.Clamp(value, 0f, 1f); }
        }
    }

    public class RawImage : Component
    {
        public Texture texture;
        /// <summary>
        /// color starts as all zeros here; Unity's RawImage starts white.
        /// </summary>
        public Color color;
    }
}

namespace UnityEngine.Video
{
    public enum VideoSource
    {
        VideoClip
    }

    public enum VideoAudioOutputMode
    {
        AudioSource
    }

    public class VideoClip : Object
    {
        public double length;
    }

    /// <summary>
    /// Decodes nothing: preparing gives a blank texture and hands the clip's sound to the target
    /// AudioSource; it plays for the clip's length.
    /// </summary>
    public class VideoPlayer : Component
    {
        public bool playOnAwake = true;
        public VideoSource source;
        public VideoAudioOutputMode audioOutputMode;
        public VideoClip clip;
        AudioSource audioTarget;
        float playingUntil;

        public bool isPrepared { get; private set; }
        public Texture texture { get; private set; }
        public bool isPlaying => Time.time < playingUntil;

        public void EnableAudioTrack(ushort trackIndex, bool enabled)
        {
        }

        public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
        {
            audioTarget = source;
        }

        public void Prepare()
        {
            // Preparing finishes at once here; Unity prepares asynchronously and sets isPrepared
            // in a later frame.
            texture = new Texture { name = clip.name };
            if (audioTarget != null)
            {
                audioTarget.clip = new AudioClip { name = clip.name, length = (float)clip.length };
            }
            isPrepared = true;
        }

        public void Play()
        {
            Engine.Print("video: " + clip.name + " playing");
            playingUntil = Time.time + (float)clip.length;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The load happens at the end of the frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.sceneToLoad = sceneBuildIndex;
        }
    }
}
