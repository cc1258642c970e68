using UnityEngine;

public class AudioPlayDelayed : MonoBehaviour {

	public float delay;

	// Use this for initialization
	void Start () {
		// Plays the attached AudioSource once, delay seconds after Start; the method name string
		// must match PlayAudio.
		Invoke ("PlayAudio",delay);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void PlayAudio() {
		GetComponent<AudioSource>().Play ();
	}
}
