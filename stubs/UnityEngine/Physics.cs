// Stand-in for the Unity engine's physics: rigidbodies, box colliders, wheel colliders, joints and
// ray casts against the colliders' boxes. Nothing is simulated; Physics.Step is the fixed step's hook.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public Vector3 centerOfMass;
		public float mass = 1f;
		public bool useGravity = true;
		public bool isKinematic;

		public void AddForce(Vector3 force) { }
		public void AddForceAtPosition(Vector3 force, Vector3 position) { }
		public void MovePosition(Vector3 position) => transform.position = position;
		public void MoveRotation(Quaternion rotation) => transform.rotation = rotation;
	}

	/// <summary>A box collider: center and size in the object's own space.</summary>
	public class Collider : Behaviour
	{
		public bool isTrigger;
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class WheelCollider : Collider
	{
		public float motorTorque;
		public float brakeTorque;
		public float steerAngle;
		public float rpm;
		public float radius = 0.35f;
		public float suspensionDistance = 0.2f;

		/// <summary>There is no ground here, so a wheel never touches it.</summary>
		public bool GetGroundHit(out WheelHit hit) { hit = default; return false; }
	}

	public struct WheelHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float force;
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
		public Vector3 relativeVelocity;
	}

	public class Joint : Component { }
	public class FixedJoint : Joint { }

	public struct Ray
	{
		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public float distance;
		public Vector3 point;
		public Collider collider;
		public Transform transform => collider.transform;
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;

		/// <summary>Called each fixed step; motion is left to the code that sets transforms.</summary>
		internal static event Action<float> Stepped;
		internal static void Step(float dt) => Stepped?.Invoke(dt);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			RaycastHit[] hits = Cast(new Ray(origin, direction), maxDistance, layerMask);
			hitInfo = hits.FirstOrDefault();
			return hits.Length > 0;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) => Cast(ray, maxDistance, DefaultRaycastLayers);

		/// <summary>Hits on the enabled box colliders of active objects, nearest first; wheel colliders are not hit.</summary>
		static RaycastHit[] Cast(Ray ray, float maxDistance, int layerMask)
		{
			Vector3 d = ray.direction.normalized;
			var hits = new List<RaycastHit>();
			foreach (GameObject go in Stubs.Engine.SceneObjects)
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Collider c in go.GetComponents<Collider>())
				{
					if (!c.enabled || c is WheelCollider) continue;
					Vector3 o = go.transform.InverseTransformPoint(ray.origin) - c.center;
					Vector3 ld = go.transform.InverseTransformPoint(ray.origin + d) - c.center - o;
					float tMin = 0f, tMax = maxDistance;
					bool hit = Slab(o.x, ld.x, c.size.x / 2, ref tMin, ref tMax) && Slab(o.y, ld.y, c.size.y / 2, ref tMin, ref tMax) && Slab(o.z, ld.z, c.size.z / 2, ref tMin, ref tMax);
					if (hit) hits.Add(new RaycastHit { distance = tMin, point = ray.origin + d * tMin, collider = c });
				}
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		static bool Slab(float origin, float dir, float half, ref float tMin, ref float tMax)
		{
			if (Math.Abs(dir) < 1e-8f) return origin >= -half && origin <= half;
			float t1 = (-half - origin) / dir, t2 = (half - origin) / dir;
			if (t1 > t2) (t1, t2) = (t2, t1);
			tMin = Math.Max(tMin, t1);
			tMax = Math.Min(tMax, t2);
			return tMin <= tMax;
		}
	}
}
