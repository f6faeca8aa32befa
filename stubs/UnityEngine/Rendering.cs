// Stand-in for the Unity engine: renderers, meshes, materials, textures and sprites.
// Not Unity's code; written from the game's calls. Nothing is drawn; the screen reads as black.
using System.Collections.Generic;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared;
		[System.NonSerialized] bool instanced;

		public Material sharedMaterial
		{
			get { return shared; }
			set { shared = value; instanced = false; }
		}

		// Like Unity: the first read makes a copy of the shared material for this renderer alone.
		public Material material
		{
			get
			{
				if (!instanced && shared != null)
				{
					shared = new Material(shared) { name = shared.name + " (Instance)" };
					instanced = true;
				}
				return shared;
			}
		}

		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class MeshRenderer : Renderer
	{
		public int sortingOrder;
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class ParticleSystemRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		[System.NonSerialized] Mesh instance;

		// Like Unity: the first read gives this filter its own copy of the shared mesh (or a new one).
		public Mesh mesh
		{
			get
			{
				if (instance == null || instance != sharedMesh)
				{
					instance = sharedMesh != null ? sharedMesh.Copy() : new Mesh();
					sharedMesh = instance;
				}
				return instance;
			}
			set { sharedMesh = instance = value; }
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		internal Mesh Copy()
		{
			return new Mesh { name = name, vertices = (Vector3[])vertices.Clone(), normals = (Vector3[])normals.Clone(), uv = (Vector2[])uv.Clone(), triangles = (int[])triangles.Clone() };
		}

		public void Clear()
		{
			vertices = new Vector3[0];
			normals = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}

		// Nothing is drawn or culled here, so no bounds are kept.
		public void RecalculateBounds()
		{
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	// Properties are kept by name; color is "_Color" and mainTexture is "_MainTex", as in Unity.
	public class Material : Object
	{
		public Shader shader;
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			scales = new Dictionary<string, Vector2>(source.scales);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } }

		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : Color.white; }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture t) ? t : null; }
		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
		public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }
		public void SetTextureScale(string name, Vector2 value) { scales[name] = value; }
		public Vector2 GetTextureScale(string name) { return scales.TryGetValue(name, out Vector2 v) ? v : new Vector2(1, 1); }
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	// Pixels are kept bottom row first, as Unity's texture coordinates run.
	public class Texture2D : Texture
	{
		public readonly TextureFormat format;
		readonly byte[] pixels;
		int Channels { get { return format == TextureFormat.RGB24 ? 3 : 4; } }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
			format = textureFormat;
			pixels = new byte[width * height * Channels];
		}

		// The screen is blank: the read area becomes opaque black. Like Unity, a read past the screen's edge is an error.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			if (source.x < 0 || source.y < 0 || source.xMax > Screen.width || source.yMax > Screen.height)
				Debug.LogError("Trying to read pixels out of bounds");
			int n = Channels;
			for (int y = destY; y < Mathf.Min(height, destY + (int)source.height); y++)
				for (int x = destX; x < Mathf.Min(width, destX + (int)source.width); x++)
				{
					int i = (y * width + x) * n;
					pixels[i] = pixels[i + 1] = pixels[i + 2] = 0;
					if (n == 4)
						pixels[i + 3] = 255;
				}
		}

		// Uploads to the graphics card in Unity; nothing to do here.
		public void Apply()
		{
		}

		public byte[] EncodeToPNG()
		{
			int row = width * Channels;
			byte[] topFirst = new byte[pixels.Length];
			for (int y = 0; y < height; y++)
				System.Array.Copy(pixels, y * row, topFirst, (height - 1 - y) * row, row);
			using (MemoryStream stream = new MemoryStream())
			{
				new ImageWriter().WritePng(topFirst, width, height, Channels == 3 ? ColorComponents.RedGreenBlue : ColorComponents.RedGreenBlueAlpha, stream);
				return stream.ToArray();
			}
		}
	}

	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { name = texture.name };
		}
	}
}
