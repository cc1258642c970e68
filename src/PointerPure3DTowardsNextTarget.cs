/*
 * Turns a 3D arrow to the bearing of GameGlobals.currentTarget relative to the player car's
 * heading. The arrow fades in while the target's mesh is not visible to any camera, and fades out
 * when the mesh is visible or when there is no target or car. Fading out runs four times faster
 * than fading in.
 */
using UnityEngine;

public class PointerPure3DTowardsNextTarget : MonoBehaviour {
	

	Camera mainCamera;
	Camera uiCamera;
	public MeshRenderer ownRenderer;
	private MeshRenderer targetRenderer;
	

	
	bool showArrow;
	
	public Color ownColor = Color.white;
	
	int targetInstanceID;
	
	// Use this for initialization
	void Start () {
		
		mainCamera = GameGlobals.mainCamera.GetComponent("Camera") as Camera;
		uiCamera = GameObject.Find("UICamera").GetComponent("Camera") as Camera;
		
		ownRenderer = gameObject.GetComponent<MeshRenderer>();
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if(showArrow){
			ownColor.a = Mathf.Lerp(ownColor.a, 1f, Time.deltaTime * 0.5f);
		}
		else{
			ownColor.a = Mathf.Lerp(ownColor.a, 0f, Time.deltaTime * 2f);
		}
		
		ownRenderer.material.color = ownColor;
		
		
		if(GameGlobals.currentTarget != null && GameGlobals.playerCar != null){

			// The target's renderer is looked up among its parent's children only when the target
			// object changes, tracked by instance ID.
			if(targetInstanceID != GameGlobals.currentTarget.GetInstanceID()){
				targetInstanceID = GameGlobals.currentTarget.GetInstanceID();
				targetRenderer = GameGlobals.currentTarget.transform.parent.GetComponentInChildren<MeshRenderer>();
			}
			
			if(targetRenderer.isVisible){
				showArrow = false;
			}
			else
			{
				showArrow = true;
			}
			
			Vector3 relativePos = GameGlobals.currentTarget.transform.position - GameGlobals.playerCar.transform.position;
			relativePos.Normalize();


		    Vector3 ourDir = Quaternion.LookRotation(relativePos) * Vector3.forward;
		    Vector3 currentDirStraigth = GameGlobals.playerCar.transform.rotation * Vector3.forward;

		    float wantAngle = Mathf.Atan2(ourDir.x, ourDir.z) * Mathf.Rad2Deg;
		    float currentAngle = Mathf.Atan2(currentDirStraigth.x, currentDirStraigth.z) * Mathf.Rad2Deg;
		    // Both headings are yaws in the XZ plane from Atan2(x, z), and DeltaAngle gives the
		    // car's yaw minus the target's, wrapped to -180..180. With the car at 0 and the target
		    // at 90, the result is -90, and rotating -90 about the down axis equals +90 about up,
		    // which is the target's bearing. The fixed 20 degrees about X then tilts the arrow.
		    float angle = Mathf.DeltaAngle(wantAngle, currentAngle);

		    transform.rotation = Quaternion.AngleAxis(angle, new Vector3(0, -1, 0)) * Quaternion.AngleAxis(20, new Vector3(1, 0, 0));

		}
		else{
			showArrow = false;
			
		}
		
	}
}
