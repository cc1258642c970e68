// Stand-in for the vehicle-physics asset (namespaces EVP and EVPFK): the components and members
// that src/ calls. There is no vehicle simulation; the controller's speed is read off its Rigidbody.
using UnityEngine;

namespace EVP
{
	public class VehicleController : MonoBehaviour
	{
		public float steerInput;
		public float throttleInput;
		public float brakeInput;

		/// <summary>Metres per second along the car's forward axis.</summary>
		public float speed
		{
			get
			{
				Rigidbody body = GetComponent<Rigidbody>();
				return body == null ? 0f : Vector3.Dot(body.velocity, transform.forward);
			}
		}
	}

	public class VehicleStandardInputFK : MonoBehaviour { }
	public class VehicleTireEffects : MonoBehaviour { }
	public class VehicleAudio : MonoBehaviour { }

	public class VehicleCameraControllerMainMenu : MonoBehaviour
	{
		public bool orbitMode;
		public void OnEnableOrbitMode() => orbitMode = true;
		public void OnDisableOrbitMode() => orbitMode = false;
	}
}

namespace EVPFK
{
	public class VehicleCameraControllerFK : MonoBehaviour
	{
		public enum Mode { SmoothFollow, MouseOrbit, Fixed }
		public Mode mode = Mode.SmoothFollow;

		/// <summary>Steps to the next camera mode, wrapping after the last.</summary>
		public void ChangeCamera() => mode = (Mode)(((int)mode + 1) % 3);
	}
}
