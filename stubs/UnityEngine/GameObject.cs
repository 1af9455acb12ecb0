// Stand-in for the Unity engine: GameObject (components, active flags, Find, SendMessage).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		// Components in the order they were added; the Transform is always first.
		internal List<Component> components = new List<Component>();

		public int layer;

		// The engine's registry of live GameObjects (creation order), for engine code such as the audio mix.
		internal static List<GameObject> all
		{
			get { return Engine.objects; }
		}

		bool selfActive = true;

		public GameObject(string name) : this(name, new Transform())
		{
		}

		internal GameObject(string name, Transform transform)
		{
			this.name = name;
			transform.gameObject = this;
			components.Add(transform);
			Engine.Register(this);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public bool activeSelf
		{
			get { return selfActive; }
			internal set { selfActive = value; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; !ReferenceEquals(t, null); t = t.parentTransform)
				{
					if (!t.gameObject.selfActive)
						return false;
				}
				return true;
			}
		}

		// Deactivating stops the coroutines of every behaviour that is no longer active in the hierarchy.
		public void SetActive(bool value)
		{
			if (selfActive == value)
				return;
			bool wasActive = activeInHierarchy;
			selfActive = value;
			if (wasActive && !activeInHierarchy)
				Engine.StopCoroutinesOfInactiveObjects();
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType))
				throw new ArgumentException("AddComponent needs a Component type, got " + componentType);
			if (typeof(RectTransform).IsAssignableFrom(componentType))
				return UseRectTransform();
			if (typeof(Transform).IsAssignableFrom(componentType))
				return transform;
			Component component = (Component)Activator.CreateInstance(componentType, true);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		// As in Unity, adding a RectTransform replaces the plain Transform, keeping its place in the hierarchy.
		RectTransform UseRectTransform()
		{
			Transform old = transform;
			RectTransform rect = old as RectTransform;
			if (!ReferenceEquals(rect, null))
				return rect;
			rect = new RectTransform();
			rect.gameObject = this;
			rect.ReplaceInHierarchy(old);
			components[0] = rect;
			old.destroyed = true;
			return rect;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in components)
			{
				if (!component.destroyed && type.IsInstanceOfType(component))
					return component;
			}
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component component in components)
			{
				if (!component.destroyed && component is T)
					return (T)(object)component;
			}
			return default(T);
		}

		// Matches the component's class name, so a class from any assembly can be named.
		public Component GetComponent(string type)
		{
			foreach (Component component in components)
			{
				if (!component.destroyed && (component.GetType().Name == type || component.GetType().FullName == type))
					return component;
			}
			return null;
		}

		// The first live object with that name that is active in the hierarchy.
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.objects)
			{
				if (!go.destroyed && go.name == name && go.activeInHierarchy)
					return go;
			}
			return null;
		}

		public void SendMessage(string methodName)
		{
			Send(methodName, null, false);
		}

		public void SendMessage(string methodName, object value)
		{
			Send(methodName, value, true);
		}

		void Send(string methodName, object value, bool hasValue)
		{
			if (!activeInHierarchy)
				return;
			bool received = false;
			foreach (Component component in components.ToArray())
			{
				if (component.destroyed)
					continue;
				MethodInfo method = FindMessageMethod(component.GetType(), methodName, value, hasValue);
				if (method == null)
					continue;
				received = true;
				object[] args = null;
				ParameterInfo[] parameters = method.GetParameters();
				if (parameters.Length == 1)
				{
					object arg = value;
					if (arg == null && parameters[0].ParameterType.IsValueType)
						arg = Activator.CreateInstance(parameters[0].ParameterType);
					args = new object[] { arg };
				}
				object result = method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, args, null);
				IEnumerator routine = result as IEnumerator;
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (routine != null && !ReferenceEquals(behaviour, null))
					behaviour.StartCoroutine(routine);
			}
			if (!received)
				Console.WriteLine("SendMessage " + methodName + " has no receiver!");
		}

		// A method taking the value is preferred when one is given, a parameterless one otherwise;
		// either kind is accepted when the preferred one does not exist.
		static MethodInfo FindMessageMethod(Type type, string methodName, object value, bool hasValue)
		{
			MethodInfo noArgs = null;
			MethodInfo oneArg = null;
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
			{
				foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (method.Name != methodName || method.IsGenericMethodDefinition)
						continue;
					ParameterInfo[] parameters = method.GetParameters();
					if (parameters.Length == 0 && noArgs == null)
						noArgs = method;
					else if (parameters.Length == 1 && oneArg == null
						&& (value == null ? !parameters[0].ParameterType.IsValueType || !hasValue : parameters[0].ParameterType.IsInstanceOfType(value)))
						oneArg = method;
				}
			}
			if (hasValue)
				return oneArg ?? noArgs;
			return noArgs ?? oneArg;
		}
	}
}
