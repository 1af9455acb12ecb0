// Stand-in for the Unity engine: Camera (an orthographic camera looking straight down the world -Y axis).
namespace UnityEngine
{
	// Viewport (vx, vy, d) maps to world (cam.x + (vx-0.5)*2*size*aspect, cam.y - d, cam.z + (vy-0.5)*2*size):
	// viewport x runs along world x, viewport y along world z, and depth is distance below the camera.
	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		// Normalised viewport rectangle on the screen.
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		float fixedAspect;
		bool aspectSet;

		// Width over height of pixelRect unless it has been set.
		public float aspect
		{
			get
			{
				if (aspectSet)
					return fixedAspect;
				Rect pixels = pixelRect;
				return pixels.height == 0f ? 1f : pixels.width / pixels.height;
			}
			set
			{
				fixedAspect = value;
				aspectSet = true;
			}
		}

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 cam = transform.position;
			float halfHeight = orthographicSize;
			float halfWidth = orthographicSize * aspect;
			return new Vector3(cam.x + (position.x - 0.5f) * 2f * halfWidth, cam.y - position.z, cam.z + (position.y - 0.5f) * 2f * halfHeight);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 cam = transform.position;
			float height = 2f * orthographicSize;
			float width = height * aspect;
			return new Vector3((position.x - cam.x) / width + 0.5f, (position.z - cam.z) / height + 0.5f, cam.y - position.y);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect pixels = pixelRect;
			Vector3 viewport = new Vector3((position.x - pixels.x) / pixels.width, (position.y - pixels.y) / pixels.height, position.z);
			return ViewportToWorldPoint(viewport);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Rect pixels = pixelRect;
			Vector3 viewport = WorldToViewportPoint(position);
			return new Vector3(pixels.x + viewport.x * pixels.width, pixels.y + viewport.y * pixels.height, viewport.z);
		}

		// Starts on the camera plane (depth 0) under the screen point and points straight down.
		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), new Vector3(0f, -1f, 0f));
		}
	}
}
