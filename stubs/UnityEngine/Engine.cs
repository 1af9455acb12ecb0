// Stand-in for the Unity engine: the frame loop (Engine host API), Time, Screen, Input, Touch and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float time
		{
			get { return (float)Engine.time; }
		}

		public static float deltaTime
		{
			get { return Engine.deltaTime; }
		}
	}

	public static class Screen
	{
		public static int width { get; internal set; } = Engine.DefaultScreenWidth;
		public static int height { get; internal set; } = Engine.DefaultScreenHeight;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public struct Touch
	{
	}

	// Held buttons and keys stay until released; Down/Up edges and inputString last for one frame.
	public static class Input
	{
		internal static Vector3 mouse;
		internal static HashSet<int> heldButtons = new HashSet<int>();
		internal static HashSet<int> buttonsDown = new HashSet<int>();
		internal static HashSet<int> buttonsUp = new HashSet<int>();
		internal static HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static string typed = "";

		public static Vector3 mousePosition
		{
			get { return mouse; }
		}

		public static string inputString
		{
			get { return typed; }
		}

		public static bool anyKey
		{
			get { return heldKeys.Count > 0 || heldButtons.Count > 0; }
		}

		public static bool GetMouseButton(int button)
		{
			return heldButtons.Contains(button);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return buttonsDown.Contains(button);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return buttonsUp.Contains(button);
		}

		public static bool GetKey(KeyCode key)
		{
			return heldKeys.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	// A running coroutine, and the handle StartCoroutine returns for it.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal bool stopped;
		internal List<Coroutine> waiters = new List<Coroutine>();

		// What the routine waits for before it is resumed.
		internal int resumeFrame;
		internal double resumeTime;
		internal Coroutine waitingOn;
		internal WWW waitingFor;

		internal Coroutine()
		{
		}
	}

	public static class Engine
	{
		public const float DefaultDeltaTime = 1f / 30f;
		public const int DefaultScreenWidth = 1024;
		public const int DefaultScreenHeight = 768;

		// Simulated seconds per frame.
		internal static float deltaTime = DefaultDeltaTime;

		internal static double time;
		internal static int frameCount;

		// All live GameObjects in creation order.
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();

		class PendingDestroy
		{
			public Object target;
			public double due;
		}

		class InputEvent
		{
			public bool isMouse;
			public int button;
			public KeyCode key;
			public bool down;
		}

		static List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();
		static List<InputEvent> pendingInput = new List<InputEvent>();
		static string pendingText = "";
		static bool inFrame;

		// Time comparisons allow for the rounding of adding deltaTime frame after frame.
		const double TimeTolerance = 1e-6;

		static Dictionary<(System.Type, string), MethodInfo> messageCache = new Dictionary<(System.Type, string), MethodInfo>();

		// One frame: time and input advance, then Awake, Start, Update, coroutines, LateUpdate,
		// the audio mix, and finally the destroys that are due.
		public static void Frame()
		{
			if (inFrame)
				throw new InvalidOperationException("Engine.Frame() was called from inside a frame.");
			inFrame = true;
			try
			{
				ProcessDestroys();
				frameCount++;
				time += deltaTime;
				ApplyInput();

				foreach (MonoBehaviour behaviour in AllBehaviours())
				{
					if (!behaviour.awoken && IsLive(behaviour))
					{
						behaviour.awoken = true;
						CallMessage(behaviour, "Awake");
					}
				}
				foreach (MonoBehaviour behaviour in AllBehaviours())
				{
					if (behaviour.awoken && !behaviour.started && behaviour.enabled && IsLive(behaviour))
					{
						behaviour.started = true;
						CallMessage(behaviour, "Start");
					}
				}
				foreach (MonoBehaviour behaviour in AllBehaviours())
				{
					if (behaviour.started && behaviour.enabled && IsLive(behaviour))
						CallMessage(behaviour, "Update");
				}
				RunCoroutines();
				foreach (MonoBehaviour behaviour in AllBehaviours())
				{
					if (behaviour.started && behaviour.enabled && IsLive(behaviour))
						CallMessage(behaviour, "LateUpdate");
				}
				AudioListener.MixFrame(Time.deltaTime);
				ProcessDestroys();
			}
			finally
			{
				inFrame = false;
			}
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
				Frame();
		}

		// Runs frames until the condition holds (checked before each frame and after the last);
		// returns whether it did within maxFrames frames.
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
					return true;
				Frame();
			}
			return condition();
		}

		// A clean start: every object is destroyed, coroutines, pending destroys and input are
		// dropped, time and frame count go to 0, deltaTime and Screen return to their defaults.
		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component component in go.components)
					component.destroyed = true;
			}
			objects.Clear();
			foreach (Coroutine coroutine in coroutines)
				coroutine.stopped = true;
			coroutines.Clear();
			pendingDestroys.Clear();
			pendingInput.Clear();
			pendingText = "";
			inFrame = false;
			time = 0;
			frameCount = 0;
			deltaTime = DefaultDeltaTime;
			Screen.width = DefaultScreenWidth;
			Screen.height = DefaultScreenHeight;
			Input.mouse = new Vector3(0f, 0f, 0f);
			Input.heldButtons.Clear();
			Input.buttonsDown.Clear();
			Input.buttonsUp.Clear();
			Input.heldKeys.Clear();
			Input.keysDown.Clear();
			Input.typed = "";
		}

		// Takes effect at once (the other input waits for the next frame).
		public static void SetMousePosition(Vector3 position)
		{
			Input.mouse = position;
		}

		public static void MouseDown(int button)
		{
			pendingInput.Add(new InputEvent { isMouse = true, button = button, down = true });
		}

		public static void MouseUp(int button)
		{
			pendingInput.Add(new InputEvent { isMouse = true, button = button, down = false });
		}

		public static void KeyDown(KeyCode key)
		{
			pendingInput.Add(new InputEvent { key = key, down = true });
		}

		public static void KeyUp(KeyCode key)
		{
			pendingInput.Add(new InputEvent { key = key, down = false });
		}

		// Becomes Input.inputString for the next frame.
		public static void Type(string text)
		{
			pendingText += text;
		}

		static void ApplyInput()
		{
			Input.buttonsDown.Clear();
			Input.buttonsUp.Clear();
			Input.keysDown.Clear();
			foreach (InputEvent e in pendingInput)
			{
				if (e.isMouse)
				{
					if (e.down && Input.heldButtons.Add(e.button))
						Input.buttonsDown.Add(e.button);
					else if (!e.down && Input.heldButtons.Remove(e.button))
						Input.buttonsUp.Add(e.button);
				}
				else
				{
					if (e.down && Input.heldKeys.Add(e.key))
						Input.keysDown.Add(e.key);
					else if (!e.down)
						Input.heldKeys.Remove(e.key);
				}
			}
			pendingInput.Clear();
			Input.typed = pendingText;
			pendingText = "";
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		// A snapshot, so behaviours added or removed during a phase do not disturb it.
		static List<MonoBehaviour> AllBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
			{
				foreach (Component component in go.components)
				{
					MonoBehaviour behaviour = component as MonoBehaviour;
					if (!ReferenceEquals(behaviour, null))
						list.Add(behaviour);
				}
			}
			return list;
		}

		static bool IsLive(MonoBehaviour behaviour)
		{
			GameObject go = behaviour.gameObject;
			return !behaviour.destroyed && !go.destroyed && go.activeInHierarchy;
		}

		// Awake/Start/Update/LateUpdate, public or not, declared on the class or a base class.
		// A Start that returns an IEnumerator is run as a coroutine.
		static void CallMessage(MonoBehaviour behaviour, string message)
		{
			MethodInfo method = FindMessage(behaviour.GetType(), message);
			if (method == null)
				return;
			object result = method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
			IEnumerator routine = result as IEnumerator;
			if (routine != null)
				behaviour.StartCoroutine(routine);
		}

		static MethodInfo FindMessage(System.Type type, string message)
		{
			MethodInfo method;
			if (messageCache.TryGetValue((type, message), out method))
				return method;
			for (System.Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
				if (method != null)
					break;
			}
			messageCache[(type, message)] = method;
			return method;
		}

		internal static void ScheduleDestroy(Object target, float delay)
		{
			pendingDestroys.Add(new PendingDestroy { target = target, due = time + Math.Max(0f, delay) });
		}

		static void ProcessDestroys()
		{
			if (pendingDestroys.Count == 0)
				return;
			List<PendingDestroy> due = pendingDestroys.FindAll(p => p.due <= time + TimeTolerance);
			pendingDestroys.RemoveAll(p => p.due <= time + TimeTolerance);
			foreach (PendingDestroy p in due)
				DestroyNow(p.target);
			objects.RemoveAll(go => go.destroyed);
		}

		// A GameObject takes its components and children with it and is detached from its parent.
		static void DestroyNow(Object target)
		{
			if (target.destroyed)
				return;
			GameObject go = target as GameObject;
			if (!ReferenceEquals(go, null))
			{
				go.transform.AttachKeepingLocal(null);
				MarkDestroyed(go);
				return;
			}
			if (target is Transform)
			{
				Console.WriteLine("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			Component component = target as Component;
			if (!ReferenceEquals(component, null) && !ReferenceEquals(component.gameObject, null))
				component.gameObject.components.Remove(component);
			target.destroyed = true;
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Component component in go.components)
				component.destroyed = true;
			foreach (Transform child in go.transform.children)
				MarkDestroyed(child.gameObject);
		}

		// Runs the routine to its first yield at once. On an inactive object nothing runs and
		// null is returned, as Unity does.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				throw new ArgumentNullException("routine");
			GameObject go = owner.gameObject;
			if (owner.destroyed || (!ReferenceEquals(go, null) && (go.destroyed || !go.activeInHierarchy)))
			{
				Console.WriteLine("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine();
			coroutine.owner = owner;
			coroutine.routine = routine;
			coroutines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		static bool OwnerGone(Coroutine coroutine)
		{
			GameObject go = coroutine.owner.gameObject;
			return coroutine.owner.destroyed || (!ReferenceEquals(go, null) && go.destroyed);
		}

		static bool IsReady(Coroutine coroutine)
		{
			if (coroutine.waitingOn != null || frameCount < coroutine.resumeFrame)
				return false;
			if (time + TimeTolerance < coroutine.resumeTime)
				return false;
			if (coroutine.waitingFor != null && !coroutine.waitingFor.isDone)
				return false;
			return true;
		}

		// Resumes every coroutine whose wait is over; coroutines started meanwhile wait for the next frame.
		static void RunCoroutines()
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				if (coroutine.done || coroutine.stopped)
					continue;
				if (OwnerGone(coroutine))
				{
					Stop(coroutine);
					continue;
				}
				if (IsReady(coroutine))
					Step(coroutine);
			}
		}

		static void Step(Coroutine coroutine)
		{
			bool more;
			try
			{
				more = coroutine.routine.MoveNext();
			}
			catch
			{
				Stop(coroutine);
				throw;
			}
			if (!more)
			{
				Finish(coroutine);
				return;
			}
			Wait(coroutine, coroutine.routine.Current);
		}

		// null or anything unknown: the next frame; WaitForSeconds: until that much time has
		// passed; a Coroutine: until it finishes; an IEnumerator: run as a nested coroutine and
		// waited for; a WWW: until isDone.
		static void Wait(Coroutine coroutine, object yielded)
		{
			coroutine.resumeFrame = frameCount + 1;
			coroutine.resumeTime = 0;
			coroutine.waitingOn = null;
			coroutine.waitingFor = null;

			WaitForSeconds seconds = yielded as WaitForSeconds;
			if (seconds != null)
			{
				coroutine.resumeTime = time + seconds.seconds;
				return;
			}
			WWW www = yielded as WWW;
			if (www != null)
			{
				coroutine.waitingFor = www;
				return;
			}
			Coroutine other = yielded as Coroutine;
			IEnumerator nested = yielded as IEnumerator;
			if (other == null && nested != null)
				other = coroutine.owner.StartCoroutine(nested);
			if (other != null && !other.done)
			{
				coroutine.waitingOn = other;
				other.waiters.Add(coroutine);
			}
		}

		// Coroutines waiting on this one carry on straight away.
		static void Finish(Coroutine coroutine)
		{
			coroutine.done = true;
			coroutines.Remove(coroutine);
			foreach (Coroutine waiter in coroutine.waiters.ToArray())
			{
				waiter.waitingOn = null;
				if (!waiter.done && !waiter.stopped && !OwnerGone(waiter) && IsReady(waiter))
					Step(waiter);
			}
			coroutine.waiters.Clear();
		}

		// A stopped coroutine never finishes, so whatever waits on it waits for good, as in Unity.
		static void Stop(Coroutine coroutine)
		{
			coroutine.stopped = true;
			coroutines.Remove(coroutine);
		}

		internal static void StopCoroutinesOfInactiveObjects()
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				GameObject go = coroutine.owner.gameObject;
				if (!ReferenceEquals(go, null) && !go.activeInHierarchy)
					Stop(coroutine);
			}
		}
	}
}
