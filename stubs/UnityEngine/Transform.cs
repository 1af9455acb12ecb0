// Stand-in for the Unity engine: Transform (a real parent/child hierarchy; rotation is always identity) and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		Vector3 local;
		Vector3 scale = new Vector3(1f, 1f, 1f);
		Quaternion storedRotation = Quaternion.identity;

		internal Transform()
		{
		}

		public Vector3 localPosition
		{
			get { return local; }
			set { local = value; }
		}

		public Vector3 localScale
		{
			get { return scale; }
			set { scale = value; }
		}

		// World scale: the product of the local scales up the hierarchy.
		public Vector3 lossyScale
		{
			get
			{
				if (ReferenceEquals(parentTransform, null))
					return scale;
				return Multiply(parentTransform.lossyScale, scale);
			}
		}

		// World position = parent.position + parent.lossyScale * localPosition (componentwise).
		public Vector3 position
		{
			get
			{
				if (ReferenceEquals(parentTransform, null))
					return local;
				return parentTransform.position + Multiply(parentTransform.lossyScale, local);
			}
			set
			{
				if (ReferenceEquals(parentTransform, null))
					local = value;
				else
					local = Divide(value - parentTransform.position, parentTransform.lossyScale);
			}
		}

		// Stored only; nothing is ever rotated.
		public Quaternion rotation
		{
			get { return storedRotation; }
			set { storedRotation = value; }
		}

		// Setting the parent keeps the world position and world scale, like Unity's SetParent(p, true).
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Transform newParent = IsNull(value) ? null : value;
				if (ReferenceEquals(newParent, parentTransform))
					return;
				for (Transform t = newParent; !ReferenceEquals(t, null); t = t.parentTransform)
				{
					if (ReferenceEquals(t, this))
					{
						Console.WriteLine("Cannot make " + name + " a child of its own child " + newParent.name + ".");
						return;
					}
				}
				Vector3 worldPosition = position;
				Vector3 worldScale = lossyScale;
				AttachKeepingLocal(newParent);
				position = worldPosition;
				localScale = ReferenceEquals(newParent, null) ? worldScale : Divide(worldScale, newParent.lossyScale);
			}
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			return Divide(position - this.position, lossyScale);
		}

		// Direct children, from a snapshot so they may be destroyed or moved during a foreach.
		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		internal void ResetHierarchy()
		{
			parentTransform = null;
			children = new List<Transform>();
		}

		internal void AttachKeepingLocal(Transform newParent)
		{
			if (!ReferenceEquals(parentTransform, null))
				parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (!ReferenceEquals(newParent, null))
				newParent.children.Add(this);
		}

		// Takes over the place of another transform of the same object (parent slot, children, local values).
		internal void ReplaceInHierarchy(Transform old)
		{
			local = old.local;
			scale = old.scale;
			storedRotation = old.storedRotation;
			parentTransform = old.parentTransform;
			if (!ReferenceEquals(parentTransform, null))
			{
				int index = parentTransform.children.IndexOf(old);
				parentTransform.children[index] = this;
			}
			children = old.children;
			foreach (Transform child in children)
				child.parentTransform = this;
			old.ResetHierarchy();
		}

		internal static Vector3 Multiply(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		// Componentwise a / b; a zero scale axis gives 0 instead of infinity.
		internal static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}
	}

	// Rect and anchoredPosition are plain stored values; layout is not computed.
	public sealed class RectTransform : Transform
	{
		public Rect rect;
		public Vector2 anchoredPosition;
	}
}
