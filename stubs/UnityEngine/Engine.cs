// A plain stand-in for the Unity engine, which is not here: its part of running a game (levels,
// the frame loop, triggers, visibility, quitting) and the input, time and level calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>The host's builder of each level, by name.</summary>
		public static Dictionary<string, Action> levels = new Dictionary<string, Action>();
		public static string level;
		/// <summary>The camera's view, which the level sets.</summary>
		public static float left, right, bottom, top;
		public static List<GameObject> objects = new List<GameObject>();
		internal static string next;
		static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		static HashSet<SpriteRenderer> visible = new HashSet<SpriteRenderer>();

		public static void Load(string name)
		{
			Destroy();
			level = name;
			next = null;
			levels[name]();
		}

		public static void Frame()
		{
			Time.deltaTime = 1 / 60f;
			foreach (var b in Active<MonoBehaviour>())
				if (b.gameObject.activeSelf && started.Add(b)) Send(b, "Start");
			foreach (var b in Active<MonoBehaviour>())
				if (b.gameObject.activeSelf) Send(b, "Update");

			// Both sides of a pair that starts to overlap are told, after all overlaps are known.
			var colliders = Active<CircleCollider2D>();
			var enter = new List<(Collider2D, Collider2D)>();
			foreach (var a in colliders)
				foreach (var b in colliders.Where(b => b != a))
				{
					if ((a.transform.position - b.transform.position).magnitude >= a.radius + b.radius) touching.Remove((a, b));
					else if (touching.Add((a, b))) enter.Add((a, b));
				}
			foreach (var (a, b) in enter) Message(a.gameObject, "OnTriggerEnter2D", b);

			foreach (var r in Active<SpriteRenderer>())
			{
				var p = r.transform.position;
				if (p.x >= left && p.x <= right && p.y >= bottom && p.y <= top) visible.Add(r);
				else if (visible.Remove(r)) Message(r.gameObject, "OnBecameInvisible");
			}

			Input.EndFrame();
			if (next != null) Load(next);
		}

		/// <summary>Quitting: every behaviour hears it, then the renderers go out of view and the objects go.</summary>
		public static void Quit()
		{
			foreach (var b in objects.SelectMany(Behaviours).ToList()) Send(b, "OnApplicationQuit");
			foreach (var r in visible.ToList()) Message(r.gameObject, "OnBecameInvisible");
			Destroy();
		}

		static void Destroy()
		{
			foreach (var b in objects.SelectMany(Behaviours).Where(started.Contains).ToList()) Send(b, "OnDestroy");
			objects.Clear();
			started.Clear();
			touching.Clear();
			visible.Clear();
		}

		static IEnumerable<MonoBehaviour> Behaviours(GameObject o) => o.components.OfType<MonoBehaviour>();

		static List<T> Active<T>() => objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToList();

		static void Message(GameObject o, string method, params object[] args)
		{
			foreach (var b in Behaviours(o).ToList()) Send(b, method, args);
		}

		// Like the engine, calls the method by name, private or public, where the behaviour has it.
		static void Send(MonoBehaviour b, string method, params object[] args) =>
			b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
	}

	public static class Application
	{
		/// <summary>The level loads at the end of the frame.</summary>
		public static void LoadLevel(string name) => Engine.next = name;
	}

	public static class Time
	{
		public static float deltaTime;
	}

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();

		/// <summary>The host holds these keys, pressed anew, and axis values from now on.</summary>
		public static void Hold(IEnumerable<KeyCode> keys, Dictionary<string, float> axisValues)
		{
			held = new HashSet<KeyCode>(keys);
			before.Clear();
			axes = axisValues;
		}

		internal static void EndFrame() => before = new HashSet<KeyCode>(held);
		public static bool anyKey => held.Count > 0;
		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
		public static float GetAxis(string name) => name != null && axes.TryGetValue(name, out float v) ? v : 0;
	}

	public enum KeyCode
	{
		None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow, Space, Return, RightShift,
		JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton16,
		Joystick1Button4, Joystick1Button5, Joystick2Button4, Joystick2Button5,
		Joystick3Button4, Joystick3Button5, Joystick4Button4, Joystick4Button5
	}
}
