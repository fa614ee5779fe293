// Stand-in for the engine's rendering (UnityEngine): nothing is drawn; sprites, materials, renderers,
// particles, cameras and animators keep their state, and renderers get OnBecameVisible/Invisible.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object
	{
		public Bounds bounds { get; private set; }

		public Sprite(string name, float width = 1, float height = 1)
		{
			this.name = name;
			bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0));
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material(string name) { this.name = name; }
		public Material(Material source) : this(source.name) { floats = new Dictionary<string, float>(source.floats); }

		public void SetFloat(string property, float value) { floats[property] = value; }
		public float GetFloat(string property) { float v; floats.TryGetValue(property, out v); return v; }
	}

	public class Renderer : Component
	{
		static readonly List<Renderer> all = new List<Renderer>();
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material m_Material;
		[NonSerialized] Material owned;
		public int sortingOrder, sortingLayerID;
		public bool isVisible { get; private set; }

		public Renderer() { all.Add(this); }

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		/// <summary>This renderer's own copy of its material, made on first use.</summary>
		public Material material
		{
			get
			{
				if (owned == null || owned != m_Material)
				{
					owned = m_Material == null ? new Material("Default") : new Material(m_Material);
					owned.name += " (Instance)";
					m_Material = owned;
				}
				return owned;
			}
			set { m_Material = value; }
		}

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		internal static void CheckVisibility()
		{
			all.RemoveAll(r => r == null);
			Camera cam = Camera.main;
			foreach (Renderer r in all.ToArray())
			{
				if (r == null || !r.gameObject.activeInHierarchy)
				{
					if ((object)r != null)
						r.isVisible = false;
					continue;
				}
				bool seen = false;
				if (cam != null && r.enabled)
				{
					// Only the main camera counts, always treated as orthographic with a rectangle
					// 2·orthographicSize high and aspect times that wide, z ignored, and aspect
					// stays at its set value; in Unity any camera, the Scene view included in the
					// editor, can make a renderer visible, and aspect follows the screen.
					float h = cam.orthographicSize, w = h * cam.aspect;
					Vector3 c = cam.transform.position;
					seen = r.bounds.Intersects(new Bounds(c, new Vector3(2 * w, 2 * h, 0)));
				}
				if (seen != r.isVisible)
				{
					r.isVisible = seen;
					r.gameObject.SendMessage(seen ? "OnBecameVisible" : "OnBecameInvisible", null, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Vector2 m_Size;
		[SerializeField] bool m_SizeSet;
		public Color color = Color.white;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

		/// <summary>Drawn size: the sprite's own until set.</summary>
		public Vector2 size
		{
			get { return m_SizeSet || m_Sprite == null ? m_Size : (Vector2)m_Sprite.bounds.size; }
			set { m_Size = value; m_SizeSet = true; }
		}

		public override Bounds bounds
		{
			get
			{
				Shape2D s = Physics2D.Box(transform, Vector2.zero, size, null);
				return new Bounds(new Vector3(s.c.x, s.c.y, transform.position.z), s.max - s.min);
			}
		}
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public float widthMultiplier = 1;
		[SerializeField] float m_StartWidth = 1;

		public int positionCount
		{
			get { return positions.Length; }
			set { Vector3[] p = positions; Array.Resize(ref p, value); positions = p; }
		}

		public float startWidth { get { return m_StartWidth * widthMultiplier; } set { m_StartWidth = widthMultiplier != 0 ? value / widthMultiplier : value; } }

		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5;
	}

	public class ParticleSystem : Component
	{
		[SerializeField] bool m_Loop = true, m_Playing = true;
		public float time;

		public bool isPlaying { get { return m_Playing; } }
		public MainModule main { get { return new MainModule(this); } }

		public struct MainModule
		{
			readonly ParticleSystem system;
			internal MainModule(ParticleSystem system) { this.system = system; }
			public bool loop { get { return system.m_Loop; } set { system.m_Loop = value; } }
		}

		IEnumerable<ParticleSystem> Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}

		/// <summary>Advances the time by t (from zero when restart), pausing the system.</summary>
		public void Simulate(float t, bool withChildren = true, bool restart = true)
		{
			foreach (ParticleSystem p in Systems(withChildren))
			{
				p.time = (restart ? 0 : p.time) + t;
				p.m_Playing = false;
			}
		}

		public void Play(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) p.m_Playing = true; }
		public void Stop(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) p.m_Playing = false; }
	}

	public class Camera : Behaviour
	{
		static readonly List<Camera> all = new List<Camera>();
		public float orthographicSize = 5, aspect = 9f / 16f;

		public Camera() { all.Add(this); }

		/// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				all.RemoveAll(c => c == null);
				return all.Find(c => c.enabled && c.gameObject.activeInHierarchy && c.gameObject.CompareTag("MainCamera"));
			}
		}

		/// <summary>One to one around the camera: screen (0, 0) is the camera's centre.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			// Unity instead measures screen points in pixels from the bottom-left corner and maps
			// them through the camera's projection, using p.z as the distance from the camera.
			Vector3 c = transform.position;
			return new Vector3(c.x + p.x, c.y + p.y, c.z);
		}
	}

	public class Animator : Behaviour
	{
		public float speed = 1;
		[NonSerialized] public string state;
		[NonSerialized] public readonly Dictionary<string, int> integers = new Dictionary<string, int>();

		public void Play(string stateName) { state = stateName; }
		public void SetInteger(string name, int value) { integers[name] = value; }
		public void Rebind() { state = null; integers.Clear(); }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}
}
