// Stand-in for the Unity engine (UnityEngine): the objects, components, values and services that the
// game's scripts call, behaving as Unity does as far as the scripts can tell. Not Unity's code; Engine.Host
// (Host.cs) plays the engine loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Engine;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object obj) => obj is not null && !obj.destroyed;

		/// <summary>
		/// Copies the object (or a component's object) with its children and components, field by field;
		/// references inside the copied tree point at the copies.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<object, object>();
			GameObject copy = Host.Copy(source, null, map);
			foreach (var pair in map)
			{
				if (pair.Key is Transform || pair.Key is not Component)
					continue;
				for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
				{
					foreach (var field in t.GetFields(Host.Members | System.Reflection.BindingFlags.DeclaredOnly))
					{
						object value = field.GetValue(pair.Key);
						field.SetValue(pair.Value, value != null && map.TryGetValue(value, out object mapped) ? mapped : value);
					}
				}
			}
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			if (copy.activeInHierarchy)
				Host.Wake(copy);
			return (T)map[original];
		}

		/// <summary>
		/// Unlike Unity, which waits until the end of the frame, this stub destroys at once: the
		/// object tests false and leaves Host.objects before the next line runs.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (!obj)
				return;
			if (obj is GameObject gameObject)
			{
				foreach (Transform t in gameObject.transform.Tree(false).ToList())
				{
					t.gameObject.destroyed = true;
					Host.objects.Remove(t.gameObject);
					foreach (Component c in t.gameObject.components)
						c.destroyed = true;
				}
				gameObject.transform.parent = null;
			}
			else if (obj is Component component)
			{
				component.destroyed = true;
				component.gameObject.components.Remove(component);
			}
		}

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

		public static T[] FindObjectsOfType<T>() where T : Object =>
			Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public bool activeSelf { get; internal set; } = true;
		public Transform transform { get; }

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			Host.objects.Add(this);
			transform = Attach(new Transform());
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		internal T Attach<T>(T component) where T : Component
		{
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = Attach(new T());
			if (!Host.building && activeInHierarchy)
				Host.Wake(component);
			return component;
		}

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			activeSelf = value;
			if (!was && activeInHierarchy && !Host.building)
				Host.Wake(this);
		}

		public bool CompareTag(string tag) => this.tag == tag;

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

		public T[] GetComponentsInChildren<T>() => transform.Tree(true).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();

		public void SendMessage(string methodName, object value = null) => Host.Send(this, methodName, value);

		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

		/// <summary>
		/// An undefined tag here just finds nothing, while Unity throws for a tag that is not
		/// defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Host.objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		internal bool awake, started;

		public Transform transform => gameObject.transform;
		public bool CompareTag(string tag) => gameObject.CompareTag(tag);
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
		public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Time.time + time));

		public void StartCoroutine(string methodName, object value = null) => Host.StartCoroutine(this, methodName, value);

		public void StopCoroutine(string methodName) => Host.routines.RemoveAll(r => r.owner == this && r.name == methodName);
	}

	/// <summary>
	/// Holds its place relative to its parent, so children move with it; position and rotation are world values.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Vector3 localPosition;
		internal Quaternion localRotation = Quaternion.identity;
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;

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

		public Transform root => parentTransform == null ? this : parentTransform.root;

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 0f)
				rotation = Quaternion.Euler(-MathF.Atan2(d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)) * Quaternion.Deg, MathF.Atan2(d.x, d.z) * Quaternion.Deg, 0f);
		}

		public void Rotate(Vector3 eulers) => rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		internal IEnumerable<Transform> Tree(bool activeOnly)
		{
			yield return this;
			foreach (Transform child in children.ToList())
				if (!activeOnly || child.gameObject.activeSelf)
					foreach (Transform t in child.Tree(activeOnly))
						yield return t;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0f, 0f, 0f);
		public static Vector3 one => new Vector3(1f, 1f, 1f);
		public static Vector3 right => new Vector3(1f, 0f, 0f);
		public static Vector3 up => new Vector3(0f, 1f, 0f);
		public static Vector3 forward => new Vector3(0f, 0f, 1f);
		public float sqrMagnitude => x * x + y * y + z * z;
		public float magnitude => MathF.Sqrt(sqrMagnitude);
		public Vector3 normalized => magnitude > 1E-05f ? this / magnitude : zero;
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
	}

	public struct Quaternion
	{
		internal const float Deg = 180f / MathF.PI;
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			axis = axis.normalized;
			float half = angle / Deg / 2f, s = MathF.Sin(half);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, MathF.Cos(half));
		}

		/// <summary>
		/// Unity's order: z first, then x, then y.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);

		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion p = q * new Quaternion(v.x, v.y, v.z, 0f) * Inverse(q);
			return new Vector3(p.x, p.y, p.z);
		}

		/// <summary>
		/// Straight up or down, the turn is all given to y.
		/// </summary>
		public Vector3 eulerAngles
		{
			get
			{
				float sinX = Math.Clamp(2f * (w * x - y * z), -1f, 1f);
				if (MathF.Abs(sinX) > 0.9999f)
					return new Vector3(Angle(MathF.Asin(sinX)), Angle(2f * MathF.Atan2(y, w)), 0f);
				return new Vector3(Angle(MathF.Asin(sinX)), Angle(MathF.Atan2(2f * (w * y + x * z), 1f - 2f * (x * x + y * y))),
					Angle(MathF.Atan2(2f * (w * z + x * y), 1f - 2f * (x * x + z * z))));
			}
		}

		private static float Angle(float radians) => (radians * Deg + 360f) % 360f;

		public override string ToString() => eulerAngles.ToString();
	}

	public readonly record struct Color(float r, float g, float b, float a)
	{
		public static Color white => new Color(1f, 1f, 1f, 1f);
		public static Color green => new Color(0f, 1f, 0f, 1f);
		public override string ToString() => FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
	}

	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}

		public Vector3 min => center - size / 2f;
		public Vector3 max => center + size / 2f;
	}

	public static class Mathf
	{
		public const float Infinity = float.PositiveInfinity;
		public const float NegativeInfinity = float.NegativeInfinity;

		public static float MoveTowards(float current, float target, float maxDelta) =>
			Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
	}

	public static class Random
	{
		private static readonly System.Random random = new System.Random();

		/// <summary>
		/// max excluded.
		/// </summary>
		public static int Range(int min, int max) => min < max ? random.Next(min, max) : min;

		/// <summary>
		/// This stub never returns max, while Unity's float Range may return it.
		/// </summary>
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale = 1f;
	}

	public enum KeyCode
	{
		Escape
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) => Host.keys.Contains(key);
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SpaceAttribute : Attribute
	{
		/// <summary>
		/// The height is ignored here; Unity's attribute keeps it in a height field.
		/// </summary>
		public SpaceAttribute(float height)
		{
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Host.Print(message?.ToString());
	}

	/// <summary>
	/// In memory, for the process.
	/// </summary>
	public static class PlayerPrefs
	{
		internal static readonly SortedDictionary<string, int> ints = new SortedDictionary<string, int>();
		public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int value) ? value : defaultValue;
		public static void SetInt(string key, int value) => ints[key] = value;
		public static void DeleteAll() => ints.Clear();
	}

	public static class Application
	{
		/// <summary>
		/// The stub only prints the address, while Unity opens it.
		/// </summary>
		public static void OpenURL(string url) => Host.Print("open " + url);

		public static void Quit()
		{
			// Unity ends the player here. The stub only sets Host.quit, so the current frame still
			// finishes, and the loops in Host.Run and the example stop afterwards.
			Host.Print("quit");
			Host.quit = true;
		}

		public static void LoadLevel(string name) => Host.pendingScene = name;
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public static class QualitySettings
	{
		private static int level;
		public static void SetQualityLevel(int index) => level = index;
		public static int GetQualityLevel() => level;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public class Camera : Behaviour
	{
		public float farClipPlane = 1000f;
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		/// <summary>
		/// Nothing in this stub moves an object by its velocity, while Unity's physics integrates
		/// it every step.
		/// </summary>
		public Vector3 velocity;
	}

	/// <summary>
	/// A box of the given size around its object's position.
	/// </summary>
	public class Collider : Behaviour
	{
		public bool isTrigger;
		public Vector3 size = Vector3.one;
		public Bounds bounds => new Bounds(transform.position, size);
	}

	public class Collision
	{
		public Collider collider;
		public Rigidbody rigidbody;
	}

	public class Animator : Behaviour
	{
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool playOnAwake = true;
		/// <summary>
		/// The stub prints the clip's name instead of playing sound, and prints an empty name when
		/// there is no clip.
		/// </summary>
		public void Play() => Host.Print("play " + clip?.name);
	}
}
