// A plain stand-in for the Unity engine: the members that src/ calls, and Engine.Frame, which runs
// one frame of the scene (triggers, Start and Update, coroutines) as the engine's loop would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class GameObject
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		readonly List<Component> components = new List<Component>();
		bool isActive = true;
		public string name;
		public string tag = "Untagged";
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			all.Add(this);
		}

		// Switching an object on calls OnEnable on its enabled behaviours.
		public bool active
		{
			get { return isActive; }
			set
			{
				bool waking = value && !isActive;
				// Switching off calls no OnDisable here, unlike Unity, which calls it on each
				// enabled behaviour.
				isActive = value;
				if (waking)
				{
					foreach (Behaviour behaviour in GetComponents<Behaviour>())
					{
						if (behaviour.enabled)
						{
							behaviour.Call("OnEnable", null);
						}
					}
				}
			}
		}

		public static GameObject Find(string name)
		{
			return all.Find(found => found.isActive && found.name == name);
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>() where T : Component
		{
			return components.OfType<T>().ToArray();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			if (isActive && component is Behaviour)
			{
				// No Awake is called here, unlike Unity, which calls Awake before OnEnable on an
				// active object.
				component.Call("OnEnable", null);
			}
			return component;
		}

		internal void Remove(Component component)
		{
			components.Remove(component);
		}

		// Calls the method, public or private, on each MonoBehaviour here that has it.
		public void SendMessage(string methodName, object value = null)
		{
			// A message that nothing receives passes silently here, unlike Unity's default, which
			// logs an error.
			foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
			{
				behaviour.Call(methodName, value);
			}
		}
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		public static void Destroy(Component component)
		{
			// The component goes at once here, unlike Unity, which destroys it after the current
			// Update loop.
			component.gameObject?.Remove(component);
			component.gameObject = null;
		}

		internal object Call(string methodName, object value)
		{
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				bool waking = value && !isEnabled;
				isEnabled = value;
				if (waking && gameObject.active)
				{
					Call("OnEnable", null);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		readonly List<KeyValuePair<string, IEnumerator>> named = new List<KeyValuePair<string, IEnumerator>>();

		public void StartCoroutine(IEnumerator routine)
		{
			Engine.Resume(routine);
		}

		// Only a coroutine started by its method's name can be stopped by that name.
		public void StartCoroutine(string methodName)
		{
			IEnumerator routine = (IEnumerator)Call(methodName, null);
			named.Add(new KeyValuePair<string, IEnumerator>(methodName, routine));
			Engine.Resume(routine);
		}

		public void StopCoroutine(string methodName)
		{
			foreach (KeyValuePair<string, IEnumerator> routine in named.FindAll(found => found.Key == methodName))
			{
				Engine.Stop(routine.Value);
				named.Remove(routine);
			}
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

	public static class Engine
	{
		static readonly List<KeyValuePair<float, IEnumerator>> waiting = new List<KeyValuePair<float, IEnumerator>>();
		static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		// Empties the scene, as loading a new one would.
		public static void Clear()
		{
			GameObject.all.Clear();
			waiting.Clear();
			touching.Clear();
			Time.time = 0f;
		}

		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Triggers();
			foreach (GameObject found in GameObject.all.ToArray())
			{
				foreach (MonoBehaviour behaviour in found.GetComponents<MonoBehaviour>())
				{
					if (found.active && behaviour.enabled && behaviour.gameObject != null)
					{
						if (!behaviour.started)
						{
							behaviour.started = true;
							behaviour.Call("Start", null);
						}
						behaviour.Call("Update", null);
					}
				}
			}
			foreach (KeyValuePair<float, IEnumerator> wait in waiting.ToArray())
			{
				if (Time.time >= wait.Key)
				{
					waiting.Remove(wait);
					Resume(wait.Value);
				}
			}
			Input.pressed = false;
		}

		internal static void Stop(IEnumerator routine)
		{
			waiting.RemoveAll(wait => wait.Value == routine);
		}

		internal static void Resume(IEnumerator routine)
		{
			if (routine.MoveNext())
			{
				// Only WaitForSeconds may be yielded here; yielding null throws, unlike Unity,
				// which resumes the coroutine on the next frame.
				waiting.Add(new KeyValuePair<float, IEnumerator>(Time.time + ((WaitForSeconds)routine.Current).seconds, routine));
			}
		}

		// Each pair of colliders whose circles begin to overlap gets OnTriggerEnter2D on both.
		static void Triggers()
		{
			Collider2D[] colliders = GameObject.all.Where(found => found.active).Select(found => found.GetComponent<Collider2D>()).Where(collider => collider != null).ToArray();
			for (int i = 0; i < colliders.Length; i++)
			{
				for (int j = i + 1; j < colliders.Length; j++)
				{
					Collider2D a = colliders[i];
					Collider2D b = colliders[j];
					float dx = a.transform.position.x - b.transform.position.x;
					float dy = a.transform.position.y - b.transform.position.y;
					// Any two colliders trigger here, unlike Unity, which needs a Rigidbody2D on
					// one of them.
					if (Math.Sqrt(dx * dx + dy * dy) >= a.radius * a.transform.localScale.x + b.radius * b.transform.localScale.x)
					{
						touching.Remove((a, b));
					}
					else if (touching.Add((a, b)))
					{
						a.gameObject.SendMessage("OnTriggerEnter2D", b);
						b.gameObject.SendMessage("OnTriggerEnter2D", a);
					}
				}
			}
		}
	}

	public class Transform : Component
	{
		readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 position;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		public Quaternion rotation;

		// Children keep their own world positions.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				// Assigning null throws here, unlike Unity, where it detaches the transform.
				parentTransform = value;
				value.children.Add(this);
			}
		}

		public Transform Find(string childName)
		{
			return children.Find(child => child.gameObject.name == childName);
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

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public static float Distance(Vector3 a, Vector3 b)
		{
			Vector3 d = a - b;
			return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}

		public override string ToString()
		{
			return FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
		}
	}

	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public static Quaternion Euler(float x, float y, float z)
		{
			return new Quaternion { eulerAngles = new Vector3(x, y, z) };
		}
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

		public static Color red { get { return new Color(1f, 0f, 0f); } }
		public static Color green { get { return new Color(0f, 1f, 0f); } }
		public static Color white { get { return new Color(1f, 1f, 1f); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f); } }
		public static Color yellow { get { return new Color(1f, 0.92f, 0.016f); } }
	}

	public static class Mathf
	{
		public const float Rad2Deg = 57.29578f;

		public static float Atan2(float y, float x)
		{
			return (float)Math.Atan2(y, x);
		}
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		public static float Range(float min, float max)
		{
			return min + (float)random.NextDouble() * (max - min);
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	// The host presses Fire1 at a point with Press; the press lasts one frame.
	public static class Input
	{
		internal static bool pressed;
		public static Vector3 mousePosition;

		public static bool GetButtonDown(string buttonName)
		{
			return pressed && buttonName == "Fire1";
		}

		public static void Press(Vector3 point)
		{
			mousePosition = point;
			pressed = true;
		}
	}

	// The stand-in's screen is in world units.
	public class Camera
	{
		public static Camera main = new Camera();

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return position;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public class AudioSource : Component
	{
		public bool isPlaying;

		public void Play()
		{
			// isPlaying never turns false here, unlike Unity, where it is read-only and ends with
			// the clip.
			isPlaying = true;
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}
	}

	public class SpriteRenderer : Component
	{
		public Color color = Color.white;
	}

	// A circle: radius times the object's localScale.x.
	public class Collider2D : Component
	{
		public float radius = 0.5f;
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = string.Empty;
		public Color color = Color.white;

		public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			// The colour changes at once and the other arguments are ignored, unlike Unity, which
			// fades the rendered colour over the duration.
			color = targetColor;
		}
	}

	public class Image : Behaviour
	{
		public Color color = Color.white;
		public float fillAmount = 1f;
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
	}
}
