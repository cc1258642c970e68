using UnityEngine;

public class AdjustMipMapBias : MonoBehaviour {

	public float biasLevel = -2f;

	// Use this for initialization
	void Start () {
	
		// The texture is shared, so this bias also applies wherever else it is used.
		this.gameObject.GetComponent<Renderer>().material.mainTexture.mipMapBias = this.biasLevel;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
