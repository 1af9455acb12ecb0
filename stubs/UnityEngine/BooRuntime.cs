// Stand-in for the Boo/UnityScript runtime (Boo.Lang, Boo.Lang.Runtime, UnityScript.Lang).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Boo.Lang
{
	// Base of the compiled UnityScript generator objects: each subclass hands out a fresh enumerator.
	public abstract class GenericGenerator<T> : IEnumerable<T>
	{
		public abstract IEnumerator<T> GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	// Base of the compiled UnityScript generator state machines. MoveNext in a subclass switches on
	// _state (0 on the first call, then whatever number was passed to Yield/YieldDefault).
	// The non-generic IEnumerator.Current is implemented here, so subclasses that list
	// System.Collections.IEnumerator again in their base list still find every member.
	public abstract class GenericGeneratorEnumerator<T> : IEnumerator<T>, IEnumerator
	{
		protected int _state;
		protected T _current;

		public T Current
		{
			get { return _current; }
		}

		object IEnumerator.Current
		{
			get { return _current; }
		}

		public abstract bool MoveNext();

		public void Reset()
		{
			throw new NotSupportedException();
		}

		public void Dispose()
		{
		}

		protected bool Yield(int state, T value)
		{
			_state = state;
			_current = value;
			return true;
		}

		protected bool YieldDefault(int state)
		{
			_state = state;
			_current = default(T);
			return true;
		}
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value))
				return value;
			return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
		}

		public static int UnboxInt32(object value)
		{
			return Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}
	}
}

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object obj)
		{
			if (obj == null)
				throw new ArgumentNullException("obj");
			IEnumerator enumerator = obj as IEnumerator;
			if (enumerator != null)
				return enumerator;
			IEnumerable enumerable = obj as IEnumerable;
			if (enumerable != null)
				return enumerable.GetEnumerator();
			throw new ArgumentException("Cannot iterate over " + obj.GetType().FullName);
		}

		// UnityScript calls this after a loop body to write a changed loop variable back into the
		// collection. The scripts only iterate over reference-type elements (Note objects), whose
		// changes already live in the element itself, so there is nothing to write back.
		public static void Update(IEnumerator e, object newValue)
		{
		}
	}

	// UnityScript's dynamic array. The scripts only create it and iterate over it.
	public class Array : IEnumerable
	{
		List<object> items = new List<object>();

		public Array()
		{
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}
}
