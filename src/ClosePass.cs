/*
 * Plays a close-pass sound when an object whose root is tagged AICar enters this trigger while the
 * player's vehicle, found once in Awake, is fast enough.
 */
using EVP;
using UnityEngine;

public class ClosePass : MonoBehaviour
{
    private AudioSource audioSourceClosePass;
    private VehicleController vehicleController;

    private void Awake()
    {
        audioSourceClosePass = GetComponent<AudioSource>();
        vehicleController =
            GameObject.FindGameObjectWithTag("Player").GetComponent<VehicleController>();
    }

    private void OnTriggerEnter(Collider other)
    {
        // With speed 30 the product is 151.2, which is above 150, so the sound plays; with speed
        // 29 it is 146.16, and nothing plays.
        if (vehicleController != null)
            if (vehicleController.speed*3.6f*1.4f > 150 && other.gameObject.transform.root.tag == "AICar")
            {
                if(!audioSourceClosePass.isPlaying)
                    audioSourceClosePass.Play();
            }
    }
}
