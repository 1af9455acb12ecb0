// Stand-in for the Unity engine: Collider and BoxCollider (axis-aligned world boxes for raycasts).
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		// A plain collider has no shape of its own: a point at the object's position.
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, new Vector3(0f, 0f, 0f)); }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1f, 1f, 1f);

		// World box: centre at position + lossyScale * center, size lossyScale * size.
		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				Vector3 worldCenter = transform.position + Transform.Multiply(scale, center);
				Vector3 worldSize = Transform.Multiply(scale, size);
				worldSize = new Vector3(Math.Abs(worldSize.x), Math.Abs(worldSize.y), Math.Abs(worldSize.z));
				return new Bounds(worldCenter, worldSize);
			}
		}
	}
}
