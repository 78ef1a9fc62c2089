// Stand-in for the engine's 2D physics: bodies, colliders, joints, contacts and queries, with one
// small step and no solver (see shared/ENGINE.md, "Physics 2D").
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum RigidbodyType2D { Dynamic, Kinematic, Static }

	public class PhysicsMaterial2D : Object { }

	public class Rigidbody2D : Component
	{
		public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
		public float mass = 1, gravityScale = 1, angularVelocity;
		public Vector2 velocity;
		internal Vector2 force;

		public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
		/// <summary>
		/// Always the body's position here, while Unity places the centre of mass by the mass of
		/// the attached colliders.
		/// </summary>
		public Vector2 worldCenterOfMass => position;
		public void AddForce(Vector2 f) => force += f;
		/// <summary>
		/// The position is ignored, so no torque is added, unlike Unity.
		/// </summary>
		public void AddForceAtPosition(Vector2 f, Vector2 at) => force += f;
		/// <summary>
		/// Moves the body at once here, whereas Unity moves it during the next physics step.
		/// </summary>
		public void MovePosition(Vector2 p) => position = p;
	}

	public struct ColliderDistance2D
	{
		public float distance;
		public Vector2 normal;
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public PhysicsMaterial2D sharedMaterial;
		public Vector2 offset;

		/// <summary>
		/// Tests the world bounding box, so a point near a circle's corner or outside a rotated box
		/// can count as inside, unlike Unity, which tests the shape itself.
		/// </summary>
		public bool OverlapPoint(Vector2 point) => Physics2D.Bounds(this).Contains(point);

		public ColliderDistance2D Distance(Collider2D other)
		{
			Box a = Physics2D.Bounds(this), b = Physics2D.Bounds(other);
			Vector2 ca = a.center, cb = b.center;
			float sx = cb.x >= ca.x ? 1 : -1, sy = cb.y >= ca.y ? 1 : -1;
			float gx = Math.Max(b.min.x - a.max.x, a.min.x - b.max.x), gy = Math.Max(b.min.y - a.max.y, a.min.y - b.max.y);
			if (gx > 0 || gy > 0)
			{
				var gap = new Vector2(sx * Math.Max(gx, 0), sy * Math.Max(gy, 0));
				return new ColliderDistance2D { distance = gap.magnitude, normal = gap.normalized };
			}
			// Overlapping: out along the axis of the smaller penetration.
			return gx >= gy
				? new ColliderDistance2D { distance = gx, normal = new Vector2(sx, 0) }
				: new ColliderDistance2D { distance = gy, normal = new Vector2(0, sy) };
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public bool autoTiling;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points = new Vector2[0];
	}

	public class Joint2D : Behaviour
	{
		public float breakForce = float.PositiveInfinity, breakTorque = float.PositiveInfinity;
		public Rigidbody2D connectedBody;
	}

	public class AnchoredJoint2D : Joint2D
	{
		public Vector2 anchor, connectedAnchor;
		public bool autoConfigureConnectedAnchor = true;
	}

	public class DistanceJoint2D : AnchoredJoint2D
	{
		public float distance = 1;
	}

	public class HingeJoint2D : AnchoredJoint2D { }

	public class FixedJoint2D : AnchoredJoint2D { }

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point, normal;
		public float distance;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	public struct ContactPoint2D
	{
		public Vector2 point;
	}

	public class Collision2D
	{
		public Collider2D collider;
		public Vector2 relativeVelocity;
		public ContactPoint2D[] contacts;
		public GameObject gameObject => collider.gameObject;
	}

	// A world axis-aligned box: the bounds every collider is tested by.
	internal struct Box
	{
		public Vector2 min, max;
		public Vector2 center => (min + max) / 2;
		public bool Contains(Vector2 p) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;
		public bool Overlaps(Box o) => min.x <= o.max.x && o.min.x <= max.x && min.y <= o.max.y && o.min.y <= max.y;
		public Box Intersect(Box o) => new Box { min = new Vector2(Math.Max(min.x, o.min.x), Math.Max(min.y, o.min.y)), max = new Vector2(Math.Min(max.x, o.max.x), Math.Min(max.y, o.max.y)) };

		public static Box Around(IEnumerable<Vector2> points)
		{
			var b = new Box { min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue) };
			foreach (Vector2 p in points)
			{
				b.min = new Vector2(Math.Min(b.min.x, p.x), Math.Min(b.min.y, p.y));
				b.max = new Vector2(Math.Max(b.max.x, p.x), Math.Max(b.max.y, p.y));
			}
			return b;
		}
	}

	// Pairs of colliders compared by reference, either way round (a destroyed Object equals any other destroyed one).
	internal sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
	{
		public bool Equals((Collider2D, Collider2D) p, (Collider2D, Collider2D) q) =>
			ReferenceEquals(p.Item1, q.Item1) && ReferenceEquals(p.Item2, q.Item2) || ReferenceEquals(p.Item1, q.Item2) && ReferenceEquals(p.Item2, q.Item1);
		public int GetHashCode((Collider2D, Collider2D) p) =>
			System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.Item1) ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.Item2);
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		public static bool queriesStartInColliders = true;

		// Hinge and fixed joints: the connected body and the offset from it taken when first stepped.
		static readonly Dictionary<Joint2D, (Rigidbody2D with, Vector2 offset)> held = new Dictionary<Joint2D, (Rigidbody2D, Vector2)>(ReferenceEqualityComparer.Instance);
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>(new PairComparer());

		internal static void Reset()
		{
			held.Clear();
			touching.Clear();
			gravity = new Vector2(0, -9.81f);
			queriesStartInColliders = true;
		}

		internal static void Step(float dt)
		{
			List<Joint2D> joints = Live<Joint2D>(-1);
			foreach (Joint2D j in joints)
				Held(j);
			// A body held by a hinge or fixed joint pulls on the body it is held to.
			foreach (Joint2D j in joints)
				if ((j is HingeJoint2D || j is FixedJoint2D) && j.connectedBody && j.GetComponent<Rigidbody2D>() is Rigidbody2D part)
					j.connectedBody.force += part.force;
			// angularVelocity is never applied, so bodies never rotate here, unlike Unity.
			foreach (Rigidbody2D rb in Live<Rigidbody2D>(-1))
			{
				if (rb.bodyType == RigidbodyType2D.Dynamic)
					rb.velocity += (gravity * rb.gravityScale + (rb.mass > 0 ? rb.force / rb.mass : Vector2.zero)) * dt;
				if (rb.bodyType != RigidbodyType2D.Static) rb.position += rb.velocity * dt;
				rb.force = Vector2.zero;
			}
			foreach (Joint2D j in joints)
				if (IsLive(j)) StepJoint(j, dt);
			foreach (Joint2D j in held.Keys.ToList())
				if (!j) held.Remove(j);
			Contacts();
		}

		static void StepJoint(Joint2D j, float dt)
		{
			Rigidbody2D rb = j.gameObject.GetComponent<Rigidbody2D>(), other = j.connectedBody ? j.connectedBody : null;
			if (rb == null) return;
			Vector2 before = rb.velocity;
			if (j is DistanceJoint2D d)
			{
				Vector2 anchor = other != null ? (Vector2)other.transform.TransformPoint(d.connectedAnchor) : d.connectedAnchor;
				Vector2 away = rb.position - anchor;
				float length = away.magnitude, max = Math.Max(d.distance, 0);
				// Only pulls the body in when it is too far. Unity's DistanceJoint2D, with
				// maxDistanceOnly false by default, also keeps the body from coming closer.
				if (length > max && length > 0)
				{
					Vector2 n = away / length;
					rb.position = anchor + n * max;
					float outward = Vector2.Dot(rb.velocity, n);
					if (outward > 0) rb.velocity -= n * outward;
				}
			}
			else if (Held(j) is Vector2 offset)
			{
				rb.position = (other != null ? other.position : Vector2.zero) + offset;
				rb.velocity = other != null ? other.velocity : Vector2.zero;
			}
			else return;
			// breakTorque is never checked here, unlike Unity.
			float used = rb.mass * (rb.velocity - before).magnitude / dt;
			if (!float.IsPositiveInfinity(j.breakForce) && used >= j.breakForce)
			{
				held.Remove(j);
				Engine.Kill(j);
				Engine.SendToObject(j.gameObject, "OnJointBreak2D", j);
			}
		}

		// The offset a hinge or fixed joint holds its body at from the connected body (or the world),
		// taken before the first step that sees the joint with that connected body.
		static Vector2? Held(Joint2D j)
		{
			Rigidbody2D rb = j.gameObject.GetComponent<Rigidbody2D>(), other = j.connectedBody ? j.connectedBody : null;
			if (!(j is HingeJoint2D || j is FixedJoint2D) || rb == null) return null;
			if (!held.TryGetValue(j, out var h) || !ReferenceEquals(h.with, other))
				held[j] = h = (other, rb.position - (other != null ? other.position : Vector2.zero));
			return h.offset;
		}

		static void Contacts()
		{
			List<Collider2D> cols = Live<Collider2D>(-1);
			List<Box> boxes = cols.Select(Bounds).ToList();
			List<Rigidbody2D> bodies = cols.Select(BodyOf).ToList();
			var now = new HashSet<(Collider2D, Collider2D)>(new PairComparer());
			var sends = new List<(Collider2D a, Collider2D b, object toA, object toB, bool trigger, bool enter)>();
			for (int i = 0; i < cols.Count; i++)
				for (int k = i + 1; k < cols.Count; k++)
				{
					Rigidbody2D ra = bodies[i], rb = bodies[k];
					bool dynamic = ra != null && ra.bodyType == RigidbodyType2D.Dynamic || rb != null && rb.bodyType == RigidbodyType2D.Dynamic;
					if (!dynamic || ra != null && ReferenceEquals(ra, rb) || Joined(ra, rb) || Joined(rb, ra) || !boxes[i].Overlaps(boxes[k])) continue;
					Collider2D a = cols[i], b = cols[k];
					now.Add((a, b));
					bool enter = !touching.Contains((a, b)), trigger = a.isTrigger || b.isTrigger;
					if (trigger) sends.Add((a, b, b, a, true, enter));
					else if (enter)
					{
						Vector2 va = ra != null ? ra.velocity : Vector2.zero, vb = rb != null ? rb.velocity : Vector2.zero;
						var contacts = new[] { new ContactPoint2D { point = boxes[i].Intersect(boxes[k]).center } };
						sends.Add((a, b, new Collision2D { collider = b, relativeVelocity = vb - va, contacts = contacts },
							new Collision2D { collider = a, relativeVelocity = va - vb, contacts = contacts }, false, true));
					}
				}
			touching = now;
			// Only enter messages, plus stay for triggers, are sent here. Unity also sends
			// OnCollisionStay2D, OnCollisionExit2D and OnTriggerExit2D.
			foreach (var s in sends)
				foreach (string message in new[] { s.enter ? (s.trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D") : null, s.trigger ? "OnTriggerStay2D" : null })
				{
					// A message may destroy or disable either collider: each send checks both again.
					if (message != null && IsLive(s.a) && IsLive(s.b)) Engine.SendToObject(s.a.gameObject, message, s.toA);
					if (message != null && IsLive(s.a) && IsLive(s.b)) Engine.SendToObject(s.b.gameObject, message, s.toB);
				}
		}

		// A joint on one body's object whose connected body is the other.
		static bool Joined(Rigidbody2D from, Rigidbody2D to) =>
			from != null && to != null && from.gameObject.components.Any(c => c is Joint2D j && !j.destroyed && j.enabled && ReferenceEquals(j.connectedBody, to));

		static bool IsLive(Component c) =>
			c && !c.gameObject.destroyed && !c.gameObject.prefab && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

		// The live components of a type (behaviours enabled) on live active objects in the layer mask, in creation order.
		static List<T> Live<T>(int layerMask) where T : Component
		{
			var found = new List<T>();
			foreach (GameObject go in Engine.objects)
				if (!go.destroyed && !go.prefab && go.activeInHierarchy && ((1 << go.layer) & layerMask) != 0)
					foreach (Component c in go.components)
						if (c is T t && IsLive(c)) found.Add(t);
			return found;
		}

		static Rigidbody2D BodyOf(Collider2D c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
				if (t.gameObject.GetComponent<Rigidbody2D>() is Rigidbody2D rb && rb) return rb;
			return null;
		}

		internal static Box Bounds(Collider2D c)
		{
			Transform t = c.transform;
			switch (c)
			{
				case BoxCollider2D b:
					Vector2 h = b.size / 2;
					return Box.Around(new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) }
						.Select(p => (Vector2)t.TransformPoint(b.offset + p)));
				case CircleCollider2D circle:
					Vector2 scale = Vector2.one;
					for (Transform s = t; s != null; s = s.parent) scale = new Vector2(scale.x * s.localScale.x, scale.y * s.localScale.y);
					Vector2 centre = t.TransformPoint(circle.offset);
					float r = circle.radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
					return new Box { min = centre - new Vector2(r, r), max = centre + new Vector2(r, r) };
				case PolygonCollider2D poly when poly.points != null && poly.points.Length > 0:
					return Box.Around(poly.points.Select(p => (Vector2)t.TransformPoint(p + poly.offset)));
				default:
					Vector2 at = t.TransformPoint(c.offset);
					return new Box { min = at, max = at };
			}
		}

		// Slab test of a ray against a box: the entry distance and the normal of the face entered (inside: 0, against the ray).
		static bool Hit(Box box, Vector2 o, Vector2 d, out float t, out Vector2 normal)
		{
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			normal = -d;
			for (int axis = 0; axis < 2; axis++)
			{
				float oi = axis == 0 ? o.x : o.y, di = axis == 0 ? d.x : d.y;
				float lo = axis == 0 ? box.min.x : box.min.y, hi = axis == 0 ? box.max.x : box.max.y;
				Vector2 face = axis == 0 ? Vector2.left : Vector2.down;
				if (Math.Abs(di) < 1e-12f && (oi < lo || oi > hi)) { t = 0; return false; }
				if (Math.Abs(di) < 1e-12f) continue;
				float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
				if (t1 > t2) { (t1, t2) = (t2, t1); face = -face; }
				if (t1 > enter) { enter = t1; if (t1 >= 0) normal = face; }
				exit = Math.Min(exit, t2);
			}
			t = Math.Max(enter, 0);
			return enter <= exit && exit >= 0;
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask = -1) =>
			RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();

		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask = -1)
		{
			var hits = new List<RaycastHit2D>();
			Vector2 d = direction.normalized;
			if (d == Vector2.zero || !(distance >= 0)) return hits.ToArray();
			foreach (Collider2D c in Live<Collider2D>(layerMask))
			{
				Box box = Bounds(c);
				if (!queriesStartInColliders && box.Contains(origin)) continue;
				if (Hit(box, origin, d, out float t, out Vector2 normal) && t <= distance)
					hits.Add(new RaycastHit2D { collider = c, point = origin + d * t, normal = normal, distance = t });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		/// <summary>
		/// The circle is tested against each collider's bounding box, not its real shape as in
		/// Unity.
		/// </summary>
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1) =>
			Live<Collider2D>(layerMask).Where(c =>
			{
				Box b = Bounds(c);
				var gap = new Vector2(Math.Max(Math.Max(b.min.x - point.x, point.x - b.max.x), 0), Math.Max(Math.Max(b.min.y - point.y, point.y - b.max.y), 0));
				return gap.magnitude <= radius;
			}).ToArray();

		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = -1) => Live<Collider2D>(layerMask).Where(c => Bounds(c).Contains(point)).ToArray();
	}
}
