// Stands in for Unity's 2D physics, plainly: bodies with gravity and velocity pushed out of solid
// colliders, overlap by the bounds of each collider path, trigger and collision messages in Unity's
// enter/stay/exit order, IgnoreCollision, raycasts, layers and a distance joint.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1f;
		public bool isKinematic;
		public float mass = 1f;
		internal Vector2 force;
		internal Vector2 moved;
		float angle;

		public Vector2 position {
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}

		public float rotation {
			get {
				float z = transform.eulerAngles.z;
				if (Mathf.Abs(Mathf.DeltaAngle(z, angle)) > 0.001f) {
					angle = Mathf.DeltaAngle(0f, z);
				}
				return angle;
			}
			set {
				angle = value;
				transform.rotation = Quaternion.Euler(0f, 0f, value);
			}
		}

		/// <summary>A force over one fixed step: the velocity changes by force / mass x step.</summary>
		public void AddForce(Vector2 f) { force += f; }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public bool usedByEffector;

		public Rigidbody2D attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody2D body = t.GetComponent<Rigidbody2D>();
					if (body) {
						return body;
					}
				}
				return null;
			}
		}

		internal virtual List<Bounds> Boxes() { return new List<Bounds>(); }

		public Bounds bounds {
			get {
				List<Bounds> boxes = Boxes();
				if (boxes.Count == 0) {
					return new Bounds(transform.position, Vector3.zero);
				}
				Bounds all = new Bounds();
				all.SetMinMax(new Vector3(boxes.Min(b => b.min.x), boxes.Min(b => b.min.y), boxes.Min(b => b.min.z)),
					new Vector3(boxes.Max(b => b.max.x), boxes.Max(b => b.max.y), boxes.Max(b => b.max.z)));
				return all;
			}
		}

		internal bool Live { get { return this && enabled && gameObject.activeInHierarchy && !gameObject.isPrefab; } }

		/// <summary>
		/// Touching is judged from the axis-aligned box of each collider path, with
		/// contactTolerance of slack, so a rotated or concave shape touches wherever its boxes
		/// meet; Unity tests the shapes themselves.
		/// </summary>
		public bool IsTouching(Collider2D other) { return Live && other.Live && !Physics2D.GetIgnoreCollision(this, other) && Physics2D.Touch(this, other) != null; }

		public bool IsTouchingLayers(int layerMask)
		{
			return Engine.Live<Collider2D>().Any(other => other != this && (layerMask & (1 << other.gameObject.layer)) != 0 && IsTouching(other));
		}

		/// <summary>
		/// A collider that does not override this, which here is every kind except
		/// PolygonCollider2D, never contains a point, unlike Unity, which tests each collider's
		/// shape.
		/// </summary>
		public virtual bool OverlapPoint(Vector2 point) { return false; }
	}

	public class PolygonCollider2D : Collider2D
	{
		List<Vector2[]> paths = new List<Vector2[]> { new Vector2[0] };

		public int pathCount {
			get { return paths.Count; }
			set {
				while (paths.Count < value) {
					paths.Add(new Vector2[0]);
				}
				paths.RemoveRange(value, paths.Count - value);
			}
		}

		public Vector2[] points { get { return GetPath(0); } set { SetPath(0, value); } }
		public Vector2[] GetPath(int index) { return (Vector2[])paths[index].Clone(); }
		public void SetPath(int index, Vector2[] points) { paths[index] = (Vector2[])points.Clone(); }
		public int GetTotalPointCount() { return paths.Sum(p => p.Length); }

		internal override List<Bounds> Boxes()
		{
			List<Bounds> boxes = new List<Bounds>();
			foreach (Vector2[] path in paths.Where(p => p.Length > 0)) {
				Vector3[] world = path.Select(p => transform.TransformPoint(p)).ToArray();
				Bounds box = new Bounds();
				box.SetMinMax(new Vector3(world.Min(p => p.x), world.Min(p => p.y), 0), new Vector3(world.Max(p => p.x), world.Max(p => p.y), 0));
				boxes.Add(box);
			}
			return boxes;
		}

		/// <summary>Tests the polygon itself, even-odd over every path; a disabled collider has no shape.</summary>
		public override bool OverlapPoint(Vector2 point)
		{
			if (!enabled) {
				return false;
			}
			Vector2 p = transform.InverseTransformPoint(point);
			bool inside = false;
			foreach (Vector2[] path in paths) {
				for (int i = 0, j = path.Length - 1; i < path.Length; j = i++) {
					if ((path[i].y > p.y) != (path[j].y > p.y) && p.x < (path[j].x - path[i].x) * (p.y - path[i].y) / (path[j].y - path[i].y) + path[i].x) {
						inside = !inside;
					}
				}
			}
			return inside;
		}
	}

	public class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
		/// <summary>
		/// enableCollision is never read by Step, so bodies joined by a joint still collide; in
		/// Unity the default false stops collision between them.
		/// </summary>
		public bool enableCollision;
	}

	public class DistanceJoint2D : Joint2D
	{
		public float distance = 1f;
		public bool maxDistanceOnly;
		public Vector2 anchor;
		public Vector2 connectedAnchor;
	}

	/// <summary>
	/// This effector does nothing and usedByEffector is never read, so no one-way passing happens
	/// as with Unity's platform effector.
	/// </summary>
	public class PlatformEffector2D : Behaviour { }

	public struct ContactPoint2D
	{
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
	}

	public class Collision2D
	{
		public GameObject gameObject { get; internal set; }
		public Collider2D collider { get; internal set; }
		public bool enabled { get; internal set; }
		public Vector2 relativeVelocity { get; internal set; }
		public ContactPoint2D[] contacts { get; internal set; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Transform transform { get { return collider ? collider.transform : null; } }
		public float distance { get; internal set; }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider; }
	}

	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		/// <summary>
		/// A name that is not yet a layer is appended and given the next index, where Unity returns
		/// -1.
		/// </summary>
		public static int NameToLayer(string name)
		{
			if (!names.Contains(name)) {
				names.Add(name);
			}
			return names.IndexOf(name);
		}

		public static int GetMask(params string[] layerNames) { return layerNames.Aggregate(0, (mask, name) => mask | 1 << NameToLayer(name)); }
	}

	public static class Physics2D
	{
		const float contactTolerance = 0.01f;
		const float maxLinearCorrection = 0.2f;
		static HashSet<long> ignored = new HashSet<long>();
		static Dictionary<long, Collider2D[]> contacts = new Dictionary<long, Collider2D[]>();

		static long Key(Collider2D a, Collider2D b) { return a.id < b.id ? (long)a.id << 32 | (uint)b.id : (long)b.id << 32 | (uint)a.id; }

		internal static void Clear()
		{
			ignored.Clear();
			contacts.Clear();
		}

		public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
		{
			if (ignore) {
				ignored.Add(Key(a, b));
			}
			else {
				ignored.Remove(Key(a, b));
			}
		}

		public static bool GetIgnoreCollision(Collider2D a, Collider2D b) { return ignored.Contains(Key(a, b)); }

		/// <summary>The pair of path boxes that meet, within the contact tolerance; null when none do.</summary>
		internal static Bounds[] Touch(Collider2D a, Collider2D b, float tolerance = contactTolerance)
		{
			foreach (Bounds boxA in a.Boxes()) {
				foreach (Bounds boxB in b.Boxes()) {
					if (boxA.min.x < boxB.max.x + tolerance && boxA.max.x > boxB.min.x - tolerance && boxA.min.y < boxB.max.y + tolerance && boxA.max.y > boxB.min.y - tolerance) {
						return new[] { boxA, boxB };
					}
				}
			}
			return null;
		}

		static bool Solid(Collider2D c) { return c.Live && !c.isTrigger; }

		/// <summary>The axis of least overlap, pointing from the first box toward the second, with its depth.</summary>
		static Vector2 Separation(Bounds a, Bounds b, out float depth)
		{
			float dx = Math.Min(a.max.x - b.min.x, b.max.x - a.min.x);
			float dy = Math.Min(a.max.y - b.min.y, b.max.y - a.min.y);
			depth = Math.Min(dx, dy);
			return dx < dy ? new Vector2(Mathf.Sign(b.center.x - a.center.x), 0) : new Vector2(0, Mathf.Sign(b.center.y - a.center.y));
		}

		/// <summary>
		/// Bodies are pushed apart by the boxes of their paths, with no rotation or friction,
		/// unlike Unity's solver, which works on the shapes.
		/// </summary>
		internal static void Step(float step)
		{
			List<Rigidbody2D> bodies = Engine.Live<Rigidbody2D>().ToList();
			// Collision messages report the velocities that the bodies came in with.
			Dictionary<Rigidbody2D, Vector2> velocities = new Dictionary<Rigidbody2D, Vector2>();
			foreach (Rigidbody2D body in bodies) {
				// A kinematic body moves only where it is put: its velocity is the move a tween gave it
				// since the last step.
				if (body.isKinematic) {
					// A velocity that a script sets on a kinematic body is overwritten here and
					// never moves it, whereas Unity moves a kinematic body by its velocity.
					body.velocity = body.moved / step;
				}
				body.moved = Vector2.zero;
				velocities[body] = body.velocity;
				if (!body.isKinematic) {
					body.velocity += (gravity * body.gravityScale + body.force / body.mass) * step;
					body.position += body.velocity * step;
				}
				body.force = Vector2.zero;
			}

			List<Collider2D> colliders = Engine.Live<Collider2D>().Where(c => c.enabled).ToList();
			foreach (Rigidbody2D body in bodies.Where(b => !b.isKinematic)) {
				foreach (Collider2D own in colliders.Where(c => Solid(c) && c.attachedRigidbody == body)) {
					foreach (Collider2D other in colliders.Where(c => Solid(c) && c.attachedRigidbody != body && !GetIgnoreCollision(own, c))) {
						Bounds[] boxes = Touch(own, other, 0f);
						if (boxes != null) {
							Vector2 normal = Separation(boxes[0], boxes[1], out float depth);
							// An overlap is corrected by at most maxLinearCorrection a step. Two bodies that are
							// not kinematic share the correction by their masses, and neither keeps its velocity
							// into the other; a body pushed out of a kinematic one takes its velocity along the normal.
							Rigidbody2D pushed = other.attachedRigidbody;
							bool shared = pushed && !pushed.isKinematic;
							float correction = Math.Min(depth, maxLinearCorrection), share = shared ? pushed.mass / (body.mass + pushed.mass) : 1f;
							body.position -= normal * correction * share;
							Vector2 carried = pushed && pushed.isKinematic ? pushed.velocity : Vector2.zero;
							if (Vector3.Dot(body.velocity - carried, normal) > 0) {
								body.velocity = normal.x != 0 ? new Vector2(carried.x, body.velocity.y) : new Vector2(body.velocity.x, carried.y);
							}
							if (shared) {
								pushed.position += normal * correction * (1f - share);
								if (Vector3.Dot(pushed.velocity, normal) < 0) {
									pushed.velocity = normal.x != 0 ? new Vector2(0f, pushed.velocity.y) : new Vector2(pushed.velocity.x, 0f);
								}
							}
						}
					}
				}
			}

			// A joint keeps the connected body's connectedAnchor within (or, unless maxDistanceOnly, at)
			// its distance from its anchor, each in its own body's space.
			foreach (DistanceJoint2D joint in Engine.Live<DistanceJoint2D>().Where(j => j.enabled && j.connectedBody)) {
				// Only the connected body is moved, and a joint with no connected body is skipped;
				// Unity's joint acts on both bodies and ties one without a connected body to a
				// point in the world.
				Vector2 offset = joint.connectedBody.transform.TransformPoint(joint.connectedAnchor) - joint.transform.TransformPoint(joint.anchor);
				if (offset.magnitude > joint.distance || !joint.maxDistanceOnly) {
					joint.connectedBody.position += offset.normalized * joint.distance - offset;
					float outward = Vector3.Dot(joint.connectedBody.velocity, offset.normalized);
					if (outward > 0) {
						joint.connectedBody.velocity -= offset.normalized * outward;
					}
				}
			}

			Dictionary<long, Collider2D[]> touching = new Dictionary<long, Collider2D[]>();
			List<Action> messages = new List<Action>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider2D a = colliders[i], b = colliders[j];
					Rigidbody2D bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
					// Kinematic pairs, and kinematic bodies against static colliders, still get
					// collision messages here; Unity sends those only with full kinematic contacts
					// on.
					if ((!bodyA && !bodyB) || (bodyA && bodyA == bodyB) || GetIgnoreCollision(a, b)) {
						continue;
					}
					Bounds[] boxes = Touch(a, b);
					if (boxes == null) {
						continue;
					}
					long key = Key(a, b);
					touching[key] = new[] { a, b };
					string phase = contacts.ContainsKey(key) ? "Stay2D" : "Enter2D";
					if (a.isTrigger || b.isTrigger) {
						messages.Add(() => Engine.Send(a.gameObject, "OnTrigger" + phase, b));
						messages.Add(() => Engine.Send(b.gameObject, "OnTrigger" + phase, a));
					}
					else {
						Vector2 va = bodyA ? velocities[bodyA] : Vector2.zero, vb = bodyB ? velocities[bodyB] : Vector2.zero;
						Vector2 normal = Separation(boxes[0], boxes[1], out float depth);
						messages.Add(() => Engine.Send(a.gameObject, "OnCollision" + phase, Collide(b, va - vb, normal)));
						messages.Add(() => Engine.Send(b.gameObject, "OnCollision" + phase, Collide(a, vb - va, -normal)));
					}
				}
			}
			foreach (KeyValuePair<long, Collider2D[]> pair in contacts.Where(p => !touching.ContainsKey(p.Key))) {
				Collider2D a = pair.Value[0], b = pair.Value[1];
				string method = a.isTrigger || b.isTrigger ? "OnTriggerExit2D" : "OnCollisionExit2D";
				if (a && b) {
					messages.Add(() => Engine.Send(a.gameObject, method, method == "OnTriggerExit2D" ? (object)b : Collide(b, Vector2.zero, Vector2.zero)));
					messages.Add(() => Engine.Send(b.gameObject, method, method == "OnTriggerExit2D" ? (object)a : Collide(a, Vector2.zero, Vector2.zero)));
				}
			}
			contacts = touching;
			messages.ForEach(m => m());
		}

		static Collision2D Collide(Collider2D other, Vector2 relativeVelocity, Vector2 normal)
		{
			// The one contact point is the other collider's transform position, not where the
			// shapes meet as in Unity.
			return new Collision2D {
				gameObject = other.gameObject, collider = other, enabled = true, relativeVelocity = relativeVelocity,
				contacts = new[] { new ContactPoint2D { normal = normal, point = other.transform.position } }
			};
		}

		public static Vector2 gravity = new Vector2(0, -9.81f);

		/// <summary>The nearest collider on the mask whose path box the ray meets within the distance.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			// The ray is tested against path boxes, and the hit carries no point or normal, unlike
			// Unity's, which tests the shapes and fills both.
			RaycastHit2D nearest = new RaycastHit2D { distance = float.MaxValue };
			Vector2 d = direction.normalized;
			foreach (Collider2D c in Engine.Live<Collider2D>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0)) {
				foreach (Bounds box in c.Boxes()) {
					float near = 0f, far = distance;
					for (int axis = 0; axis < 2 && near <= far; axis++) {
						float o = axis == 0 ? origin.x : origin.y, v = axis == 0 ? d.x : d.y;
						float min = axis == 0 ? box.min.x : box.min.y, max = axis == 0 ? box.max.x : box.max.y;
						if (Math.Abs(v) < 1e-6f) {
							if (o < min || o > max) {
								far = -1f;
							}
							continue;
						}
						float t1 = (min - o) / v, t2 = (max - o) / v;
						near = Math.Max(near, Math.Min(t1, t2));
						far = Math.Min(far, Math.Max(t1, t2));
					}
					if (near <= far && near < nearest.distance) {
						nearest = new RaycastHit2D { collider = c, distance = near };
					}
				}
			}
			return nearest.collider ? nearest : new RaycastHit2D();
		}
	}
}
