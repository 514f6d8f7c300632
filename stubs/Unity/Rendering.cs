// Stands in for Unity's cameras, meshes, renderers, materials, textures, GUI, Screen, Animator and
// ParticleSystem: state is held for the scripts and the host to read; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>The enabled camera tagged MainCamera.</summary>
		public static Camera main { get { return Engine.Live<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); } }

		/// <summary>
		/// Every camera is treated as orthographic with its rotation ignored, and z is the plain
		/// offset, not Unity's distance along the view.
		/// </summary>
		public Vector3 WorldToViewportPoint(Vector3 point)
		{
			Vector3 offset = point - transform.position;
			return new Vector3(offset.x / (2f * orthographicSize * aspect) + 0.5f, offset.y / (2f * orthographicSize) + 0.5f, offset.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 point)
		{
			return transform.position + new Vector3((point.x - 0.5f) * 2f * orthographicSize * aspect, (point.y - 0.5f) * 2f * orthographicSize, point.z);
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Color32[] colors32 = new Color32[0];
		public void RecalculateNormals() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
		/// <summary>
		/// mesh and sharedMesh are one object here; Unity's mesh getter gives the filter its own
		/// copy.
		/// </summary>
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Material() { }
		public Material(Material source)
		{
			color = source.color;
			textures = new Dictionary<string, Texture>(source.textures);
		}

		public void SetTexture(string name, Texture texture) { textures[name] = texture; }
		public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture texture) ? texture : null; }
	}

	public class Renderer : Behaviour
	{
		public Material sharedMaterial = new Material();
		[NonSerialized] Material instance;

		/// <summary>This renderer's own copy of its material, made on first use.</summary>
		public Material material {
			get {
				if (instance == null) {
					instance = sharedMaterial = new Material(sharedMaterial);
				}
				return instance;
			}
			set { instance = sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Vector2 size = Vector2.one;
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(size, transform.localScale)); } }
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public Vector3 GetPosition(int index) { return positions[index]; }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public static Texture2D whiteTexture { get; } = new Texture2D { width = 4, height = 4 };
	}

	public enum RenderTextureFormat { ARGB32 }

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
		}

		public bool Create() { return true; }
		public void Release() { }
	}

	public static class Graphics
	{
		/// <summary>
		/// Nothing is copied, where Unity writes the source into the destination.
		/// </summary>
		public static void Blit(Texture source, RenderTexture destination) { }
		public static void Blit(Texture source, RenderTexture destination, Material material) { }
	}

	public enum TextAnchor { UpperLeft }

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	/// <summary>Labels drawn in the frame are kept in Engine.labels for the host to read.</summary>
	public static class GUI
	{
		public static Color color = Color.white;
		public static void Label(Rect position, string text, GUIStyle style) { Engine.labels.Add(text); }
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}

	/// <summary>Holds the parameters it is given; triggers lists every SetTrigger in order.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public readonly List<string> triggers = new List<string>();

		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { return floats.TryGetValue(name, out float value) ? value : 0f; }
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }
		public void SetTrigger(string name) { triggers.Add(name); }
	}

	public class AnimationCurve
	{
		readonly SortedList<float, float> keys = new SortedList<float, float>();
		public int AddKey(float time, float value)
		{
			// A key at a time already present is overwritten and its index returned, where Unity
			// adds nothing and returns -1.
			keys[time] = value;
			return keys.IndexOfKey(time);
		}
	}

	public class ParticleSystem : Component
	{
		bool emitting = true;
		MinMaxCurve rate = new MinMaxCurve(10f);
		MinMaxCurve forceY = new MinMaxCurve(0f);

		public EmissionModule emission { get { return new EmissionModule { system = this }; } }
		public ForceOverLifetimeModule forceOverLifetime { get { return new ForceOverLifetimeModule { system = this }; } }

		public struct MinMaxCurve
		{
			public float constant, curveMultiplier;
			public AnimationCurve curve;
			public MinMaxCurve(float constant) : this() { this.constant = constant; }
			public MinMaxCurve(float multiplier, AnimationCurve curve) : this()
			{
				curveMultiplier = multiplier;
				this.curve = curve;
			}
		}

		/// <summary>Writes through to its system, as Unity's modules do.</summary>
		public struct EmissionModule
		{
			internal ParticleSystem system;
			public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
			public MinMaxCurve rate { get { return system.rate; } set { system.rate = value; } }
		}

		public struct ForceOverLifetimeModule
		{
			internal ParticleSystem system;
			public MinMaxCurve y { get { return system.forceY; } set { system.forceY = value; } }
		}
	}
}
