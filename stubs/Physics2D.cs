// Stand-in for the engine's 2D physics (UnityEngine): bodies move by their velocity, colliders are
// plain boxes (world AABBs) and circles tested for overlap each fixed step, trigger messages, raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		internal static readonly List<Rigidbody2D> all = new List<Rigidbody2D>();
		public Vector2 velocity;
		public bool isKinematic;
		public float mass = 1;
		[NonSerialized] Vector2 force;

		public Rigidbody2D() { all.Add(this); }

		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (mode == ForceMode2D.Impulse)
				velocity += force / mass;
			else
				this.force += force;
		}

		internal void Step(float dt)
		{
			if (!isKinematic && gameObject.activeInHierarchy)
			{
				// No gravity or drag is applied in this stub, so a dynamic body keeps its velocity
				// until a force changes it; in Unity a dynamic body also falls under
				// Physics2D.gravity scaled by its gravityScale.
				velocity += force / mass * dt;
				transform.position += (Vector3)(velocity * dt);
			}
			force = Vector2.zero;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public float distance;
	}

	// A collider's world shape for one step: an AABB, and for circles the centre and radius too.
	struct Shape2D
	{
		public Collider2D col;
		public Rigidbody2D body;
		public bool circle;
		public Vector2 c, min, max;
		public float r;

		public bool Overlaps(Shape2D o)
		{
			if (!(min.x < o.max.x && o.min.x < max.x && min.y < o.max.y && o.min.y < max.y))
				return false;
			if (circle && o.circle)
				return (c - o.c).sqrMagnitude < (r + o.r) * (r + o.r);
			// Two boxes are compared by their world AABBs only, so a rotated box overlaps, and is
			// hit by rays, over a larger area than in Unity, which tests the real rotated
			// rectangle.
			if (!circle && !o.circle)
				return true;
			Shape2D box = circle ? o : this, ball = circle ? this : o;
			Vector2 p = new Vector2(Mathf.Clamp(ball.c.x, box.min.x, box.max.x), Mathf.Clamp(ball.c.y, box.min.y, box.max.y));
			return (p - ball.c).sqrMagnitude < ball.r * ball.r;
		}

		// Distance along the unit direction d from o to the shape (0 when o is inside), or -1.
		public float Ray(Vector2 o, Vector2 d)
		{
			if (circle)
			{
				Vector2 m = o - c;
				float b = Vector2.Dot(m, d), k = m.sqrMagnitude - r * r;
				if (k <= 0)
					return 0;
				float disc = b * b - k;
				return b > 0 || disc < 0 ? -1 : -b - Mathf.Sqrt(disc);
			}
			float t0 = 0, t1 = float.MaxValue;
			return Slab(o.x, d.x, min.x, max.x, ref t0, ref t1) && Slab(o.y, d.y, min.y, max.y, ref t0, ref t1) ? t0 : -1;
		}

		static bool Slab(float o, float d, float lo, float hi, ref float t0, ref float t1)
		{
			if (Mathf.Abs(d) < 1e-8f)
				return o >= lo && o <= hi;
			float a = (lo - o) / d, b = (hi - o) / d;
			t0 = Mathf.Max(t0, Mathf.Min(a, b));
			t1 = Mathf.Min(t1, Mathf.Max(a, b));
			return t0 <= t1;
		}
	}

	public class Collider2D : Behaviour
	{
		internal static readonly List<Collider2D> all = new List<Collider2D>();
		public bool isTrigger;
		public Vector2 offset;

		public Collider2D() { all.Add(this); }

		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

		internal bool Live { get { return this != null && enabled && gameObject.activeInHierarchy; } }

		/// <summary>World AABB; empty while the collider is disabled or its object inactive.</summary>
		public Bounds bounds
		{
			get
			{
				if (!Live)
					return default(Bounds);
				Shape2D s = Shape();
				return new Bounds((Vector3)((s.min + s.max) / 2) + Vector3.forward * transform.position.z, s.max - s.min);
			}
		}

		internal virtual Shape2D Shape() { return Physics2D.Box(transform, offset, Vector2.zero, this); }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal override Shape2D Shape() { return Physics2D.Box(transform, offset, size, this); }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override Shape2D Shape()
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
			Vector2 c = transform.position + transform.rotation * new Vector3(offset.x * s.x, offset.y * s.y, 0);
			return new Shape2D { col = this, circle = true, c = c, r = r, min = c - Vector2.one * r, max = c + Vector2.one * r };
		}
	}

	public static class Physics2D
	{
		static Dictionary<long, Shape2D[]> touching = new Dictionary<long, Shape2D[]>();

		// World AABB of a local rectangle (centre offset, size) under the transform's rotation and scale.
		internal static Shape2D Box(Transform t, Vector2 offset, Vector2 size, Collider2D col)
		{
			Vector3 s = t.lossyScale, p = t.position;
			Quaternion q = t.rotation;
			Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = -min;
			for (int i = 0; i < 4; i++)
			{
				Vector3 w = p + q * new Vector3((offset.x + ((i & 1) - 0.5f) * size.x) * s.x, (offset.y + ((i >> 1) - 0.5f) * size.y) * s.y, 0);
				min = new Vector2(Mathf.Min(min.x, w.x), Mathf.Min(min.y, w.y));
				max = new Vector2(Mathf.Max(max.x, w.x), Mathf.Max(max.y, w.y));
			}
			return new Shape2D { col = col, min = min, max = max, c = (min + max) / 2 };
		}

		static List<Shape2D> LiveShapes()
		{
			Collider2D.all.RemoveAll(c => c == null);
			List<Shape2D> list = new List<Shape2D>();
			foreach (Collider2D c in Collider2D.all)
				if (c.Live)
				{
					Shape2D s = c.Shape();
					s.body = c.attachedRigidbody;
					list.Add(s);
				}
			return list;
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D hit = default(RaycastHit2D);
			Vector2 d = direction.normalized;
			foreach (Shape2D s in LiveShapes())
			{
				float t = (layerMask & 1 << s.col.gameObject.layer) != 0 ? s.Ray(origin, d) : -1;
				if (t >= 0 && t <= distance && (hit.collider == null || t < hit.distance))
					hit = new RaycastHit2D { collider = s.col, point = origin + d * t, distance = t };
			}
			return hit;
		}

		internal static void Simulate(float dt)
		{
			Rigidbody2D.all.RemoveAll(b => b == null);
			foreach (Rigidbody2D b in Rigidbody2D.all.ToArray())
				b.Step(dt);
			List<Shape2D> shapes = LiveShapes();
			shapes.Sort((a, b) => a.min.x.CompareTo(b.min.x));
			Dictionary<long, Shape2D[]> now = new Dictionary<long, Shape2D[]>();
			for (int i = 0; i < shapes.Count; i++)
				for (int j = i + 1; j < shapes.Count && shapes[j].min.x < shapes[i].max.x; j++)
				{
					Shape2D a = shapes[i], b = shapes[j];
					// Every overlapping pair gets trigger messages here, even when neither
					// collider is a trigger and neither has a Rigidbody2D, and solid colliders
					// never push each other apart; in Unity only pairs involving a trigger get
					// OnTrigger messages, at least one side needs a Rigidbody2D, and other pairs
					// collide and get OnCollision messages.
					if (a.col.gameObject == b.col.gameObject || a.body != null && a.body == b.body || !a.Overlaps(b))
						continue;
					int ia = a.col.GetInstanceID(), ib = b.col.GetInstanceID();
					now[ia < ib ? (long)ia << 32 | (uint)ib : (long)ib << 32 | (uint)ia] = new[] { a, b };
				}
			Dictionary<long, Shape2D[]> before = touching;
			touching = now;
			foreach (KeyValuePair<long, Shape2D[]> p in now)
				Send(p.Value, before.ContainsKey(p.Key) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			foreach (KeyValuePair<long, Shape2D[]> p in before)
				if (!now.ContainsKey(p.Key))
					Send(p.Value, "OnTriggerExit2D");
		}

		// Sends the message to each live side's object and its body's object, with the other collider.
		static void Send(Shape2D[] pair, string message)
		{
			for (int k = 0; k < 2; k++)
			{
				Shape2D s = pair[k];
				if (!s.col.Live)
					continue;
				Collider2D other = pair[1 - k].col;
				s.col.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
				if (s.body != null && s.body.gameObject != s.col.gameObject && s.body.gameObject.activeInHierarchy)
					s.body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
