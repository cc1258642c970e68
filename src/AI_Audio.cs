/*
 * Plays the horn on collision with a collider tagged Car, unless the horn is unset or already
 * playing.
 */
using UnityEngine;

public class AI_Audio : MonoBehaviour {

    public AudioSource carHorn;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnCollisionEnter(Collision collision)
    {
        if (carHorn != null && collision.collider.tag == "Car" && carHorn.isPlaying == false)
            carHorn.Play();
	}
}
