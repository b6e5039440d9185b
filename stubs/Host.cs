// Stand-in for the Unity engine's player loop, no part of Unity's API: the example and the tests register
// the scenes' layouts here, load them, press keys and run frames; it calls the scripts' magic methods,
// invokes, coroutines and messages, and prints what the engine would log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

[assembly: InternalsVisibleTo("Example")]
[assembly: InternalsVisibleTo("Game.Tests")]

namespace Engine
{
	public static class Host
	{
		public const float FrameStep = 0.02f;
		internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>
		/// Each scene's layout by name.
		/// </summary>
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		/// <summary>
		/// Everything printed, in order.
		/// </summary>
		public static readonly List<string> log = new List<string>();
		/// <summary>
		/// The walkable area's vertices, set by the scene's layout.
		/// </summary>
		public static Vector3[] walkable = new Vector3[0];
		public static string scene;
		public static bool quit;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
		internal static readonly List<(MonoBehaviour owner, string name, IEnumerator routine, float due)> routines = new List<(MonoBehaviour, string, IEnumerator, float)>();
		internal static bool building;
		internal static string pendingScene;

		public static void Print(string line)
		{
			log.Add(line);
			Console.WriteLine(line);
		}

		/// <summary>
		/// Destroys the old objects, builds the layout, then wakes each component of the active objects in
		/// creation order.
		/// </summary>
		public static void Load(string name)
		{
			foreach (GameObject g in objects.ToList())
				Object.Destroy(g);
			invokes.Clear();
			routines.Clear();
			walkable = new Vector3[0];
			scene = name;
			building = true;
			scenes[name]();
			building = false;
			Print("scene " + name);
			foreach (GameObject g in objects.ToList())
				foreach (Component c in g.components.ToList())
					if (!c.awake && g.activeInHierarchy)
						Wake(c);
		}

		public static void Press(KeyCode key) => keys.Add(key);

		public static void Run(float seconds)
		{
			for (int n = (int)MathF.Round(seconds / FrameStep); n > 0 && !quit; n--)
				Frame();
		}

		public static void Frame()
		{
			Time.deltaTime = FrameStep * Time.timeScale;
			Time.time += Time.deltaTime;
			List<MonoBehaviour> behaviours = objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour b in behaviours)
			{
				if (Live(b) && !b.started)
				{
					b.started = true;
					Call(b, "Start");
				}
			}
			foreach (MonoBehaviour b in behaviours)
				if (Live(b))
					Call(b, "Update");
			foreach (var i in invokes.Where(i => i.due <= Time.time).ToList())
			{
				invokes.Remove(i);
				if (i.owner && i.owner.gameObject.activeInHierarchy)
					Call(i.owner, i.method);
			}
			foreach (var r in routines.Where(r => r.due <= Time.time).ToList())
			{
				if (routines.Remove(r))
					Step(r.owner, r.name, r.routine);
			}
			foreach (MonoBehaviour b in behaviours)
				if (Live(b))
					Call(b, "LateUpdate");
			keys.Clear();
			if (pendingScene != null)
			{
				string next = pendingScene;
				pendingScene = null;
				Load(next);
			}
		}

		private static bool Live(MonoBehaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;

		internal static void Wake(GameObject g)
		{
			foreach (Transform t in g.transform.Tree(true).ToList())
				foreach (Component c in t.gameObject.components.ToList())
					if (t.gameObject.activeInHierarchy)
						Wake(c);
		}

		internal static void Wake(Component c)
		{
			if (!c.awake)
			{
				c.awake = true;
				Call(c, "Awake");
			}
			if (c is not Behaviour b || b.enabled)
				Call(c, "OnEnable");
		}

		/// <summary>
		/// The script's own method of that name and parameter count, whatever its access.
		/// </summary>
		public static MethodInfo Method(Type type, string name, int parameters)
		{
			for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
				foreach (MethodInfo m in type.GetMethods(Members | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == parameters)
						return m;
			return null;
		}

		/// <summary>
		/// Calls the method if the component has it; an exception is printed, as Unity logs it.
		/// </summary>
		internal static bool Call(Component c, string name, params object[] args)
		{
			MethodInfo m = Method(c.GetType(), name, args.Length);
			if (m == null)
				return false;
			try
			{
				m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
			return true;
		}

		private static void Report(Exception e) => Print($"{e.GetType().Name}: {e.Message}\n{e.StackTrace?.Split('\n')[0].Trim()}");

		internal static void Send(GameObject g, string name, object value)
		{
			object[] args = value == null ? new object[0] : new[] { value };
			bool received = false;
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
				received |= Call(b, name, args);
			if (!received)
				Print($"SendMessage {name} has no receiver!");
		}

		internal static void StartCoroutine(MonoBehaviour owner, string name, object value)
		{
			object[] args = value == null ? new object[0] : new[] { value };
			Step(owner, name, (IEnumerator)Method(owner.GetType(), name, args.Length).Invoke(owner, args));
		}

		private static void Step(MonoBehaviour owner, string name, IEnumerator routine)
		{
			if (!owner || !owner.gameObject.activeInHierarchy)
				return;
			try
			{
				if (routine.MoveNext())
					routines.Add((owner, name, routine, Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0f)));
			}
			catch (Exception e)
			{
				Report(e);
			}
		}

		/// <summary>
		/// A copy of the object and its children, with new components of the same types, each recorded in map
		/// against its original; Object.Instantiate fills in their fields.
		/// </summary>
		internal static GameObject Copy(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
				if (c is not Transform)
					map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
			foreach (Transform child in source.transform.children)
				Copy(child.gameObject, copy.transform, map);
			return copy;
		}
	}
}
