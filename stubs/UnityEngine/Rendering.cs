// Stand-in for the Unity engine (not Unity): rendering data only (nothing is drawn) and the camera.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] mats = new Material[0];
		bool ownsFirst; // element 0 is this renderer's own instance

		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;

		/// This renderer's own material, made on first access (a shared one is copied first).
		public Material material
		{
			get
			{
				if (mats.Length == 0) mats = new Material[1];
				if (mats[0] is null) mats[0] = new Material();
				else if (!ownsFirst) mats[0] = new Material(mats[0]);
				ownsFirst = true;
				return mats[0];
			}
			set { SetFirst(value); ownsFirst = true; }
		}

		public Material sharedMaterial
		{
			get => mats.Length > 0 ? mats[0] : null;
			set { SetFirst(value); ownsFirst = false; }
		}

		public Material[] materials
		{
			get => (Material[])mats.Clone();
			set { mats = value is null ? new Material[0] : (Material[])value.Clone(); ownsFirst = true; }
		}

		void SetFirst(Material m)
		{
			if (mats.Length == 0) mats = new Material[1];
			mats[0] = m;
		}

		/// After Instantiate: the copy gets its own materials with the same values.
		internal void CopyMaterials()
		{
			for (int i = 0; i < mats.Length; i++) if (mats[i] is not null) mats[i] = new Material(mats[i]);
			ownsFirst = true;
		}
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureScale = Vector2.one;
		public Vector2 mainTextureOffset = Vector2.zero;

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureScale = source.mainTextureScale;
			mainTextureOffset = source.mainTextureOffset;
		}
	}

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture
	{
		readonly byte[] rgba; // rows top-down, as decoded

		internal Texture2D(int width, int height, byte[] rgba)
		{
			this.width = width;
			this.height = height;
			this.rgba = rgba;
		}

		/// Rows counted from the bottom; coordinates outside the texture wrap around.
		public Color GetPixel(int x, int y)
		{
			if (width == 0 || height == 0) return new Color(0, 0, 0, 0);
			x = ((x % width) + width) % width;
			y = ((y % height) + height) % height;
			int i = ((height - 1 - y) * width + x) * 4;
			return new Color(rgba[i] / 255f, rgba[i + 1] / 255f, rgba[i + 2] / 255f, rgba[i + 3] / 255f);
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public Color[] colors = new Color[0];
		public void RecalculateNormals() { }
		public void RecalculateBounds() { }
		public void Optimize() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class GUITexture : Behaviour
	{
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;

		/// The first enabled camera on an active scene object.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Scene.objects)
					if (go.activeInHierarchy && go.inScene)
						foreach (Component c in go.components)
							if (c is Camera cam && cam.enabled) return cam;
				return null;
			}
		}

		/// Orthographic: the screen maps onto 2 * orthographicSize world units of height around the camera.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float aspect = (float)Screen.width / Screen.height;
			return new Vector3(
				c.x + (p.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
				c.y + (p.y / Screen.height - 0.5f) * 2f * orthographicSize,
				c.z + p.z);
		}
	}
}
