using UnityEngine;

public class RemoveFixedJointOnCollision : MonoBehaviour {

	//Quick hack to avoid exploding wheels :)
	void OnCollisionEnter(Collision collisionInfo) {
		// The first collision removes the FixedJoint, so the part then moves freely.
		Joint thisJoint = gameObject.GetComponent("FixedJoint") as Joint;
		Destroy(thisJoint);
	}
}
