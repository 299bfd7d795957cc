// Stand-in for the Unity engine: cameras, renderers, sprites, materials and other assets. They
// hold their state and do the placement arithmetic that scripts read; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FilterMode
	{
		Point = 0
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Depth = 1
	}

	public enum DepthTextureMode
	{
		None = 0
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}

		public int depth { get; set; }
		public bool autoGenerateMips { get; set; } = true;
		public RenderTextureFormat format { get; set; }

		public bool Create()
		{
			// Always true with nothing allocated; Unity creates the texture on the GPU and can
			// return false.
			return true;
		}

		public void Release()
		{
		}
	}

	public class Sprite : Object
	{
		public Rect rect { get; set; } = new Rect(0f, 0f, 100f, 100f);
		public float pixelsPerUnit { get; set; } = 100f;
		public Vector2 pivot { get; set; } = new Vector2(50f, 50f);

		/// <summary>
		/// The sprite's extent in world units around its pivot.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
				Vector3 center = new Vector3((rect.width * 0.5f - pivot.x) / pixelsPerUnit, (rect.height * 0.5f - pivot.y) / pixelsPerUnit, 0f);
				return new Bounds(center, size);
			}
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			// Any name gives a new shader here; Unity returns null when no shader has that name.
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
		readonly Dictionary<string, int> m_ints = new Dictionary<string, int>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			color = source.color;
			renderQueue = source.renderQueue;
			m_floats = new Dictionary<string, float>(source.m_floats);
			m_ints = new Dictionary<string, int>(source.m_ints);
		}

		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public int renderQueue { get; set; } = 2000;

		public void SetFloat(string name, float value)
		{
			m_floats[name] = value;
		}

		public float GetFloat(string name)
		{
			float value;
			return m_floats.TryGetValue(name, out value) ? value : 0f;
		}

		public void SetInt(string name, int value)
		{
			m_ints[name] = value;
		}

		public int GetInt(string name)
		{
			int value;
			return m_ints.TryGetValue(name, out value) ? value : 0;
		}
	}

	public class Mesh : Object
	{
		public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; } = new Mesh();
		/// <summary>
		/// Same mesh as mesh here; in Unity, reading mesh gives the filter its own copy of the
		/// shared mesh.
		/// </summary>
		public Mesh sharedMesh
		{
			get { return mesh; }
			set { mesh = value; }
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)Activator.CreateInstance(typeof(T), true);
		}
	}

	public class Renderer : Component
	{
		Material m_material;

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }

		public Material sharedMaterial
		{
			get { return m_material; }
			set { m_material = value; }
		}

		public Material material
		{
			// Same material as sharedMaterial here; in Unity, reading material gives the renderer
			// its own copy.
			get { return m_material; }
			set { m_material = value; }
		}

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
		public Vector2 size { get; set; }

		public override Bounds bounds
		{
			get
			{
				if ((object)sprite == null)
				{
					return new Bounds(transform.position, Vector3.zero);
				}
				Bounds local = sprite.bounds;
				Vector3 scale = transform.lossyScale;
				Vector3 center = transform.TransformPoint(local.center);
				// Size ignores rotation; Unity's bounds is the world axis-aligned box around the
				// rotated sprite, so it grows as it turns.
				Vector3 size = new Vector3(Mathf.Abs(local.size.x * scale.x), Mathf.Abs(local.size.y * scale.y), 0f);
				return new Bounds(center, size);
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				// Rotation is ignored, unlike Unity's world axis-aligned box.
				return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), Mathf.Abs(size.z * scale.z)));
			}
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	/// <summary>
	/// An orthographic camera: its view rectangle follows its transform, orthographic size and
	/// aspect, and the screen (or its target texture).
	/// </summary>
	public class Camera : Behaviour
	{
		float m_aspect = -1f;

		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public bool useOcclusionCulling { get; set; } = true;
		public bool allowHDR { get; set; }
		public bool allowMSAA { get; set; }
		public DepthTextureMode depthTextureMode { get; set; }

		public static Camera main
		{
			get
			{
				foreach (Camera camera in allCameras)
				{
					if (camera.tag == "MainCamera")
					{
						return camera;
					}
				}
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> cameras = new List<Camera>();
				foreach (Camera camera in FindObjectsOfType<Camera>())
				{
					if (camera.enabled)
					{
						cameras.Add(camera);
					}
				}
				return cameras.ToArray();
			}
		}

		float TargetWidth
		{
			get { return (object)targetTexture != null ? targetTexture.width : Screen.width; }
		}

		float TargetHeight
		{
			get { return (object)targetTexture != null ? targetTexture.height : Screen.height; }
		}

		public Rect pixelRect
		{
			get { return new Rect(rect.x * TargetWidth, rect.y * TargetHeight, rect.width * TargetWidth, rect.height * TargetHeight); }
			set { rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight); }
		}

		public int pixelHeight
		{
			get { return (int)pixelRect.height; }
		}

		public float aspect
		{
			get
			{
				if (m_aspect > 0f)
				{
					return m_aspect;
				}
				Rect r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
			set { m_aspect = value; }
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			// orthographic is never read, so a perspective camera is still mapped
			// orthographically, unlike Unity.
			float halfHeight = orthographicSize;
			float halfWidth = orthographicSize * aspect;
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfWidth, (position.y - 0.5f) * 2f * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight = orthographicSize;
			float halfWidth = orthographicSize * aspect;
			return new Vector3(local.x / (2f * halfWidth) + 0.5f, local.y / (2f * halfHeight) + 0.5f, local.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

	}

	/// <summary>
	/// A loader for a file or web address. Files load at once; there is no network here, so a web
	/// address ends with an error.
	/// </summary>
	public class WWW : IDisposable
	{
		public WWW(string url)
		{
			this.url = url;
			const string file = "file://";
			if (url.StartsWith(file))
			{
				string path = url.Substring(file.Length);
				if (System.IO.File.Exists(path))
				{
					bytes = System.IO.File.ReadAllBytes(path);
					text = System.Text.Encoding.UTF8.GetString(bytes);
				}
				else
				{
					error = "Couldn't open file " + path;
				}
			}
			else
			{
				error = "Cannot connect to destination host";
			}
			// Done once the constructor returns; in Unity the request finishes on later frames.
			isDone = true;
		}

		public string url { get; private set; }
		public bool isDone { get; private set; }
		public string error { get; private set; }
		public string text { get; private set; } = string.Empty;
		public byte[] bytes { get; private set; } = new byte[0];

		/// <summary>
		/// The loaded file as a clip: a WAV file gives a loaded clip of its length; anything else
		/// gives a clip that failed to load.
		/// </summary>
		public AudioClip GetAudioClip(bool threeD, bool stream)
		{
			string name = System.IO.Path.GetFileNameWithoutExtension(url);
			// Only WAV is decoded and threeD and stream are ignored; Unity also decodes formats
			// such as Ogg Vorbis.
			AudioClip clip = AudioClip.FromWav(name, bytes);
			if ((object)clip == null)
			{
				clip = new AudioClip();
				clip.name = name;
				clip.loadState = AudioDataLoadState.Failed;
			}
			return clip;
		}

		public void Dispose()
		{
		}
	}
}
