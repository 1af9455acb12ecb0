// Stand-in for the Unity engine: rendering data (Renderer, MeshRenderer, Material, Mesh, MeshFilter, Texture, Texture2D, TextMesh, Font, TextAsset, RenderSettings).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;

		Material _material;
		// The material each renderer has made its own (by setting it or by a first read). It is kept
		// outside the renderer, so a renderer copied by Instantiate starts without one and makes its
		// own copy of the material it shares with the original on its first read.
		static ConditionalWeakTable<Renderer, Material> ownMaterials = new ConditionalWeakTable<Renderer, Material>();

		public Material material
		{
			get
			{
				Material own;
				if (ReferenceEquals(_material, null) || _material.destroyed)
					_material = new Material();
				else if (!ownMaterials.TryGetValue(this, out own) || !ReferenceEquals(own, _material))
					_material = new Material(_material);
				ownMaterials.AddOrUpdate(this, _material);
				return _material;
			}
			set
			{
				_material = value;
				if (ReferenceEquals(value, null))
					ownMaterials.Remove(this);
				else
					ownMaterials.AddOrUpdate(this, value);
			}
		}

		// Every renderer draws a unit mesh: the box sits at the world position, scaled by the world scale.
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Material : Object
	{
		// Colours by shader property name; "_Color" and "_MainColor" both name the main colour.
		Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Material()
		{
			colors["_Color"] = Color.white;
		}

		public Material(Material source)
		{
			colors = new Dictionary<string, Color>(source.colors);
			name = source.name;
		}

		public Color color
		{
			get { return colors["_Color"]; }
			set { SetColor("_Color", value); }
		}

		public void SetColor(string propertyName, Color value)
		{
			colors[MainName(propertyName)] = value;
		}

		static string MainName(string propertyName)
		{
			return propertyName == "_MainColor" ? "_Color" : propertyName;
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Color[] colors = new Color[0];

		public Mesh()
		{
		}

		public Mesh(Mesh source)
		{
			vertices = (Vector3[])source.vertices.Clone();
			colors = (Color[])source.colors.Clone();
			name = source.name;
		}
	}

	public class MeshFilter : Component
	{
		Mesh _mesh;
		// The mesh each filter has made its own (see Renderer.material).
		static ConditionalWeakTable<MeshFilter, Mesh> ownMeshes = new ConditionalWeakTable<MeshFilter, Mesh>();

		// Reading mesh gives this filter its own copy of the mesh it was given, so changing it
		// leaves other filters that share the original (e.g. copies made by Instantiate) untouched.
		public Mesh mesh
		{
			get
			{
				Mesh own;
				if (ReferenceEquals(_mesh, null) || _mesh.destroyed)
					_mesh = new Mesh();
				else if (!ownMeshes.TryGetValue(this, out own) || !ReferenceEquals(own, _mesh))
					_mesh = new Mesh(_mesh);
				ownMeshes.AddOrUpdate(this, _mesh);
				return _mesh;
			}
			set
			{
				_mesh = value;
				if (ReferenceEquals(value, null))
					ownMeshes.Remove(this);
				else
					ownMeshes.AddOrUpdate(this, value);
			}
		}
	}

	public class Texture : Object
	{
		protected int _width;
		protected int _height;

		public int width
		{
			get { return _width; }
		}

		public int height
		{
			get { return _height; }
		}
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		// A new texture is all white. Row 0 is the bottom row.
		public Texture2D(int width, int height)
		{
			_width = width;
			_height = height;
			pixels = new Color[width * height];
			for (int i = 0; i < pixels.Length; i++)
				pixels[i] = Color.white;
		}

		// Coordinates outside the texture wrap around (repeat).
		public Color GetPixel(int x, int y)
		{
			return pixels[Index(x, y)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			pixels[Index(x, y)] = color;
		}

		int Index(int x, int y)
		{
			x %= _width;
			if (x < 0)
				x += _width;
			y %= _height;
			if (y < 0)
				y += _height;
			return y * _width + x;
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Font : Object
	{
	}

	public class TextAsset : Object
	{
		public string text = "";
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
	}
}
