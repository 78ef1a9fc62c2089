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
		public Vector2 worldCenterOfMass => position;
		public void AddForce(Vector2 f) => force += f;
		public void AddForceAtPosition(Vector2 f, Vector2 at) => force += f;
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

		public bool OverlapPoint(Vector2 point) => throw new NotImplementedException();
		public ColliderDistance2D Distance(Collider2D other) => throw new NotImplementedException();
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

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		public static bool queriesStartInColliders = true;

		internal static void Step(float dt) { }

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask = -1) => throw new NotImplementedException();
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask = -1) => throw new NotImplementedException();
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1) => throw new NotImplementedException();
		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = -1) => throw new NotImplementedException();
	}
}
