// Stand-in for the Unity engine: Physics.Raycast against BoxColliders, Ray and RaycastHit.
using System;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		// The direction is stored normalised, so distances along the ray are world units.
		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			float length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y + direction.z * direction.z);
			this.direction = length == 0f ? direction : new Vector3(direction.x / length, direction.y / length, direction.z / length);
		}
	}

	public struct RaycastHit
	{
		public Collider collider;

		public Transform transform
		{
			get { return ReferenceEquals(collider, null) ? null : collider.transform; }
		}
	}

	public static class Physics
	{
		// The default mask -5 is every layer except 2 ("Ignore Raycast"), as in Unity.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -5)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			float nearest = maxDistance;
			foreach (GameObject go in Engine.objects)
			{
				if (go.destroyed || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
					continue;
				foreach (Component component in go.components)
				{
					BoxCollider box = component as BoxCollider;
					if (ReferenceEquals(box, null) || box.destroyed || !box.enabled)
						continue;
					float distance;
					if (HitBox(ray, box.bounds, out distance) && distance <= nearest)
					{
						nearest = distance;
						found = true;
						hitInfo.collider = box;
					}
				}
			}
			return found;
		}

		// Slab test. A ray that starts inside the box does not hit it, as in Unity.
		static bool HitBox(Ray ray, Bounds box, out float distance)
		{
			distance = 0f;
			Vector3 min = box.min;
			Vector3 max = box.max;
			float enter = float.NegativeInfinity;
			float exit = float.PositiveInfinity;
			if (!Slab(ray.origin.x, ray.direction.x, min.x, max.x, ref enter, ref exit))
				return false;
			if (!Slab(ray.origin.y, ray.direction.y, min.y, max.y, ref enter, ref exit))
				return false;
			if (!Slab(ray.origin.z, ray.direction.z, min.z, max.z, ref enter, ref exit))
				return false;
			if (enter < 0f)
				return false;
			distance = enter;
			return true;
		}

		static bool Slab(float origin, float direction, float min, float max, ref float enter, ref float exit)
		{
			if (direction == 0f)
				return origin >= min && origin <= max;
			float t1 = (min - origin) / direction;
			float t2 = (max - origin) / direction;
			if (t1 > t2)
			{
				float swap = t1;
				t1 = t2;
				t2 = swap;
			}
			enter = Math.Max(enter, t1);
			exit = Math.Min(exit, t2);
			return enter <= exit;
		}
	}
}
