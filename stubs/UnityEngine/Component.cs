// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (coroutines, print).
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return ReferenceEquals(gameObject, null) ? null : gameObject.transform; }
		}

		// A component's name is its GameObject's name.
		public override string name
		{
			get { return ReferenceEquals(gameObject, null) ? base.name : gameObject.name; }
			set
			{
				if (ReferenceEquals(gameObject, null))
					base.name = value;
				else
					gameObject.name = value;
			}
		}

		// Unity 4's typed accessor: the first Renderer (e.g. a MeshRenderer) on the object.
		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		[Obsolete("Component.active is obsolete. Use gameObject.SetActive() or gameObject.activeSelf.")]
		public bool active
		{
			get { return gameObject.activeSelf; }
			set { gameObject.SetActive(value); }
		}

		public Component GetComponent(Type type)
		{
			return gameObject.GetComponent(type);
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public Component GetComponent(string type)
		{
			return gameObject.GetComponent(type);
		}

		public void SendMessage(string methodName)
		{
			gameObject.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			gameObject.SendMessage(methodName, value);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		// Set by the frame loop once Awake and Start have been called.
		internal bool awoken;
		internal bool started;

		// Runs the routine up to its first yield now; the frame loop resumes it afterwards.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine)
		{
			return StartCoroutine(routine);
		}

		public static void print(object message)
		{
			Console.WriteLine(message == null ? "Null" : message.ToString());
		}
	}
}
