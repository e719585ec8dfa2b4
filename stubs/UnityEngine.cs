// A plain stand-in for the Unity engine, not Unity itself: only the members that the game's scripts
// and the Player call. It runs the scenes as Unity's player loop does; there is no screen, speaker
// or browser, so a sound played, a URL opened, a quit and a scene load are printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		public string name;
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		public int layer;
		public bool activeSelf { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			// Every object gets a RectTransform as its first component, so casts to it succeed;
			// Unity gives a new object a plain Transform.
			AddComponent<RectTransform>();
			SceneManager.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public static GameObject Find(string name)
		{
			return SceneManager.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public void SetActive(bool value)
		{
			bool changed = value != activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
			activeSelf = value;
			if (changed && !SceneManager.building)
				Broadcast(value);
		}

		// OnEnable or OnDisable, and Awake the first time, on this object and its active children.
		void Broadcast(bool enable)
		{
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
				behaviour.Enable(enable);
			foreach (Transform child in transform.children.ToList())
				if (child.gameObject.activeSelf)
					child.gameObject.Broadcast(enable);
		}

		/// <summary>
		/// A message that no behaviour has is ignored, where Unity by default logs an error, and
		/// the value is converted to each parameter's type, which Unity does not do.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
				behaviour.Send(methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;
		/// <summary>
		/// position and eulerAngles are stored as set and do not follow the parent, unlike Unity's
		/// world values.
		/// </summary>
		public Vector3 position;
		public Vector3 eulerAngles;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		// The local y axis in world space, for Euler angles applied z, then x, then y, as Unity does.
		public Vector3 up
		{
			get
			{
				float x = eulerAngles.x * Mathf.Deg2Rad, y = eulerAngles.y * Mathf.Deg2Rad, z = eulerAngles.z * Mathf.Deg2Rad;
				return new Vector3((float)(-Math.Sin(z) * Math.Cos(y) + Math.Cos(z) * Math.Sin(x) * Math.Sin(y)), (float)(Math.Cos(z) * Math.Cos(x)), (float)(Math.Sin(z) * Math.Sin(y) + Math.Cos(z) * Math.Sin(x) * Math.Cos(y)));
			}
		}

		public void Rotate(Vector3 eulers)
		{
			Func<float, float> wrap = angle => (angle % 360 + 360) % 360;
			Vector3 angles = eulerAngles + eulers;
			eulerAngles = new Vector3(wrap(angles.x), wrap(angles.y), wrap(angles.z));
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		class Invocation
		{
			public string method;
			public float time, rate;
		}

		bool awake, started;
		List<IEnumerator> routines = new List<IEnumerator>();
		List<Invocation> invokes = new List<Invocation>();

		/// <summary>
		/// Returns nothing here; Unity's returns a Coroutine.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			if (Step(routine))
				routines.Add(routine);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			invokes.Add(new Invocation { method = methodName, time = Time.time + time, rate = repeatRate });
		}

		public void CancelInvoke(string methodName)
		{
			invokes.RemoveAll(invoke => invoke.method == methodName);
		}

		internal void Enable(bool enable)
		{
			if (enable && !awake)
			{
				awake = true;
				Send("Awake");
			}
			if (awake)
				Send(enable ? "OnEnable" : "OnDisable");
		}

		internal void Begin()
		{
			if (started)
				return;
			started = true;
			if (Send("Start") is IEnumerator routine)
				StartCoroutine(routine);
		}

		// Due invokes, then one step of each coroutine; a yielded WWW has already downloaded.
		internal void Tick()
		{
			foreach (Invocation invoke in invokes.Where(i => i.time <= Time.time).ToList())
			{
				invoke.time += invoke.rate;
				Send(invoke.method);
			}
			foreach (IEnumerator routine in routines.ToList())
				if (!Step(routine))
					routines.Remove(routine);
		}

		static bool Step(IEnumerator routine)
		{
			try
			{
				return routine.MoveNext();
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
				return false;
			}
		}

		// Calls a message by name, public or not, and logs what it throws, as Unity does.
		internal object Send(string methodName, object value = null)
		{
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null)
				return null;
			object[] arguments = method.GetParameters().Select(p => Convert.ChangeType(value, p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
			try
			{
				return method.Invoke(this, arguments);
			}
			catch (TargetInvocationException e)
			{
				Console.WriteLine(e.InnerException);
				return null;
			}
		}
	}

	public static class PlayerLoop
	{
		// One frame: Start before the first Update, then Update, invokes and coroutines, physics, OnGUI;
		// a scene load asked for during the frame happens at its end.
		public static void Frame()
		{
			Time.frameCount++;
			Each(behaviour => behaviour.Begin());
			Each(behaviour => behaviour.Send("Update"));
			Each(behaviour => behaviour.Tick());
			foreach (Rigidbody body in SceneManager.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody>()).Where(b => b != null))
				body.transform.Rotate(body.angularVelocity * (Mathf.Rad2Deg * Time.deltaTime));
			Each(behaviour => behaviour.Send("OnGUI"));
			SceneManager.LoadPending();
		}

		internal static void Each(Action<MonoBehaviour> message)
		{
			foreach (MonoBehaviour behaviour in SceneManager.objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
				if (behaviour.gameObject.activeInHierarchy)
					message(behaviour);
		}
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		// Set by the Player for each frame.
		public static Vector3 mousePosition;
		public static bool mouseDown, mouseHeld, mouseUp;
		public static KeyCode? keyDown;

		public static bool GetKeyDown(KeyCode key) { return keyDown == key; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
	}

	public static class Time
	{
		/// <summary>
		/// A fixed step, where Unity measures each frame's length; Time.time is derived from the
		/// frame count.
		/// </summary>
		public static float deltaTime = 0.1f;
		public static int frameCount { get; internal set; }
		public static float time { get { return frameCount * deltaTime; } }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed values; Unity reports the real screen size.
		/// </summary>
		public static int width = 800, height = 480;
	}

	public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer, IPhonePlayer, Android, WebGLPlayer }

	public enum SystemLanguage { Chinese, Danish, English, French, German, Greek, Indonesian, Italian, Japanese, Korean, Norwegian, Portuguese, Russian, Spanish, Swedish, Turkish, Vietnamese, Unknown }

	public static class Application
	{
		/// <summary>
		/// Settable here, and set by the Player and the tests; Unity's is read-only.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static int loadedLevel { get { return SceneManager.loadedScene; } }

		// The operating system's language, as Unity reads the device's.
		public static SystemLanguage systemLanguage
		{
			get
			{
				string code = (Environment.GetEnvironmentVariable("LANG") ?? "").Split('_', '.')[0];
				SystemLanguage language;
				return Enum.TryParse(CultureInfo.GetCultureInfo(code).EnglishName.Split(' ')[0], out language) ? language : SystemLanguage.Unknown;
			}
		}

		public static void LoadLevel(int index) { SceneManager.LoadScene(index); }
		public static void OpenURL(string url) { Console.WriteLine("Opening URL: " + url); }
		public static void Quit() { Console.WriteLine("Quitting"); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		/// <summary>
		/// Draws nothing; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir) { }
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180), Rad2Deg = (float)(180 / Math.PI);

		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Sign(float f) { return f >= 0 ? 1 : -1; }
	}

	public struct Vector2
	{
		public float x, y;
		public static readonly Vector2 zero = new Vector2(0, 0);

		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3(0, 0), up = new Vector3(0, 1);

		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public bool Contains(Vector2 point) { return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height; }
	}

	public static class GUI
	{
		// True on the frame whose click falls in the rect; GUI y counts from the top of the screen.
		public static bool Button(Rect position, string text)
		{
			// Ignores the label, draws nothing and fires on the press; Unity's button returns true
			// when the mouse is released over it.
			return Input.GetMouseButtonDown(0) && position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		}
	}

	public class SerializeField : Attribute { }

	public class HideInInspector : Attribute { }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		// Orthographic: the camera's position is the screen's centre, and orthographicSize half its height.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float scale = 2 * orthographicSize / Screen.height;
			return transform.position + new Vector3((position.x - Screen.width / 2f) * scale, (position.y - Screen.height / 2f) * scale, position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(position), new Vector3(0, 0, 1));
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public class Collider : Component { }

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public class Collider2D : Component { }

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Physics
	{
		// The camera looks along z, so a ray hits the nearest box ahead of it that holds its x and y.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit
			{
				collider = Holding<BoxCollider>(ray.origin, layerMask, box => box.size)
					.Where(box => box.transform.position.z > ray.origin.z && box.transform.position.z - ray.origin.z <= maxDistance)
					.OrderBy(box => box.transform.position.z).FirstOrDefault()
			};
			return hitInfo.collider != null;
		}

		internal static IEnumerable<T> Holding<T>(Vector2 point, int layerMask, Func<T, Vector2> size) where T : Component
		{
			return SceneManager.objects.Where(o => o.activeInHierarchy && (layerMask & 1 << o.layer) != 0).Select(o => o.GetComponent<T>())
				.Where(c => c != null && Mathf.Abs(point.x - c.transform.position.x) <= size(c).x / 2 && Mathf.Abs(point.y - c.transform.position.y) <= size(c).y / 2);
		}
	}

	public static class Physics2D
	{
		// The game casts only zero-length rays, which find the collider under the point.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			return new RaycastHit2D { collider = Physics.Holding<BoxCollider2D>(origin, layerMask, box => box.size).FirstOrDefault() };
		}
	}

	public class Rigidbody : Component
	{
		/// <summary>
		/// Nothing slows the spin here; Unity applies the body's angular drag, 0.05 by default.
		/// </summary>
		public Vector3 angularVelocity;

		// A unit inertia: the torque acts for one frame.
		public void AddTorque(Vector3 torque)
		{
			angularVelocity = angularVelocity + torque * Time.deltaTime;
		}
	}

	public class AnimationClip : Object { }

	public class AnimationState
	{
		public AnimationClip clip;
		public string name;
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip;
		public AnimationClip playing { get; private set; }

		public void AddClip(AnimationClip clip, string newName)
		{
			states.Add(new AnimationState { clip = clip, name = newName });
		}

		/// <summary>
		/// The clip stays playing until Stop; Unity's ends when a non-looping clip runs out.
		/// </summary>
		public void Play() { playing = clip; }
		public void Stop() { playing = null; }
		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		float end = -1;

		public bool isPlaying { get { return Time.time < end; } }

		public void Play()
		{
			end = Time.time + clip.length;
			Console.WriteLine("Sound: " + clip.name);
		}
	}

	public class Texture2D : Object
	{
		public int width, height;
	}

	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			// The rect and pivot are ignored and only the texture's name is kept; Unity builds the
			// sprite from that part of the texture around that pivot.
			return new Sprite { name = texture.name };
		}
	}

	// Downloads at once, so a coroutine that yields it goes on in the next frame.
	public class WWW
	{
		static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		byte[] bytes = new byte[0];
		Uri uri;
		public string error;

		public WWW(string url)
		{
			try
			{
				uri = new Uri(url);
				bytes = uri.IsFile ? File.ReadAllBytes(uri.LocalPath) : client.GetByteArrayAsync(uri).Result;
			}
			catch (Exception e)
			{
				error = (e.InnerException ?? e).Message;
			}
		}

		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		// The size is read from a PNG header.
		public Texture2D texture
		{
			get
			{
				Func<int, int> at = i => bytes.Length < 24 ? 0 : bytes[i] << 24 | bytes[i + 1] << 16 | bytes[i + 2] << 8 | bytes[i + 3];
				return new Texture2D { name = Path.GetFileNameWithoutExtension(uri.AbsolutePath), width = at(16), height = at(20) };
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : Component
	{
		public Sprite sprite;
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Text : Component
	{
		public string text = "";
	}

	public class InputField : Component
	{
		public string text = "";
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// The scenes in build order, each building its objects as the saved scene holds them.
		internal static List<Action> scenes = new List<Action>();
		internal static List<GameObject> objects = new List<GameObject>();
		internal static bool building;
		internal static int loadedScene = -1, pendingScene = -1;

		public static void LoadScene(int sceneBuildIndex)
		{
			pendingScene = sceneBuildIndex;
		}

		internal static void LoadPending()
		{
			if (pendingScene < 0)
				return;
			PlayerLoop.Each(behaviour => behaviour.Enable(false));
			Console.WriteLine("Loading scene " + pendingScene);
			objects = new List<GameObject>();
			loadedScene = pendingScene;
			pendingScene = -1;
			building = true;
			scenes[loadedScene]();
			building = false;
			PlayerLoop.Each(behaviour => behaviour.Enable(true));
		}
	}
}
