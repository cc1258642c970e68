using UnityEngine;

/// <summary>
/// Plays a single clip, chosen at random per car in Start, on collision, at most once every two
/// seconds.
/// </summary>
public class AICarSound : MonoBehaviour {
	
	public AudioClip[] audioClips;
	private float lastSoundPlayed = 0;
	private int clipIndexToUse = 0;

	// Use this for initialization
	void Start () {
		// The clip is picked once here and reused for every later collision of this car.
		clipIndexToUse = Random.Range(0,audioClips.Length);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnCollisionEnter(Collision collision) {
		// Collisions within two seconds of the last sound are ignored, so scrapes do not retrigger
		// it.
		if (Time.time - lastSoundPlayed > 2) {
			GetComponent<AudioSource>().PlayOneShot(audioClips[clipIndexToUse]);
			lastSoundPlayed = Time.time;
		}
	}
}
