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
		public bool useGravity = true;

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

		const float WheelBase = 2.6f;

		/// <summary>
		/// Plain kinematic motion, each fixed step: wheel torque, brake torque and steer angle (or a
		/// vehicle controller's inputs) change a body's speed and heading, and it moves by its velocity.
		/// No tyres, no collisions.
		/// </summary>
		internal static void Step(float dt)
		{
			foreach (GameObject go in Stubs.Engine.SceneObjects)
			{
				Rigidbody body = go.GetComponent<Rigidbody>();
				if (body == null || !go.activeInHierarchy) continue;
				Transform t = go.transform;
				float speed = Vector3.Dot(body.velocity, t.forward), accel = 0f, brake = 0f, steer = 0f;
				bool driven = false;
				foreach (WheelCollider w in go.GetComponentsInChildren<WheelCollider>())
				{
					if (!w.enabled) continue;
					driven = true;
					accel += w.motorTorque * 0.05f;
					brake += w.brakeTorque * 0.0005f;
					if (Math.Abs(w.steerAngle) > Math.Abs(steer)) steer = w.steerAngle;
				}
				EVP.VehicleController controller = go.GetComponent<EVP.VehicleController>();
				if (controller != null && controller.enabled)
				{
					driven = true;
					accel = Mathf.Clamp(controller.throttleInput, -1f, 1f) * 6f;
					brake = Mathf.Clamp01(controller.brakeInput) * 10f;
					steer = Mathf.Clamp(controller.steerInput, -1f, 1f) * 35f;
				}
				if (driven)
				{
					speed += accel * dt;
					speed = speed > 0 ? Math.Max(0f, speed - brake * dt) : Math.Min(0f, speed + brake * dt);
					float yaw = speed * (float)Math.Tan(steer * Mathf.Deg2Rad) / WheelBase * Mathf.Rad2Deg * dt;
					t.rotation = Quaternion.AngleAxis(yaw, Vector3.up) * t.rotation;
					body.velocity = t.forward * speed;
					foreach (WheelCollider w in go.GetComponentsInChildren<WheelCollider>())
						w.rpm = speed / (2 * Mathf.PI * w.radius) * 60f;
				}
				t.position += body.velocity * dt;
			}
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			RaycastHit[] hits = Cast(new Ray(origin, direction), maxDistance, layerMask);
			hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
			return hits.Length > 0;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) => Cast(ray, maxDistance, DefaultRaycastLayers);

		/// <summary>Hits on the enabled box colliders of active objects, in scene order as the engine sets none; wheel colliders are not hit.</summary>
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
			return hits.ToArray();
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
