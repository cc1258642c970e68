/*
 * Creates numberOfObjectsToSpawn copies in a row along negative X. With spacingX 2, copy 3 sits 6
 * units to the left.
 */
using UnityEngine;

public class SpawnStressTest : MonoBehaviour {

	public GameObject gameObjectToSpawn;
	public int numberOfObjectsToSpawn; 
	public float spacingX;

	void Start () {
		for (int i=0; i<numberOfObjectsToSpawn; i++) {
			Object.Instantiate(gameObjectToSpawn, new Vector3(transform.position.x - (spacingX*i), transform.position.y, transform.position.z), transform.rotation);
		}
	}

	void Update () {
	
	}
}
