using System;
using UnityEngine;

public class HUDFps : MonoBehaviour
{
    private UILabel uiLabel;

    public float updateInterval = 0.5F;

    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval

    // Use this for initialization
    void Start()
    {
		uiLabel = gameObject.GetComponent<UILabel>();

        timeleft = updateInterval;

    }

    // Update is called once per frame
    void Update()
    {
        timeleft -= Time.deltaTime;
        // Adds the instant rate for this frame, scaled by timeScale, so a paused or slowed game
        // shows a lower rate.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // Average of per-frame rates, e.g. 30 frames at 60 each gives 60.
            float fps = accum / frames;
            string format = String.Format("FPS {0:F0} ", fps);

            // Without a label the counters never reset and keep accumulating.
            if(uiLabel!=null)
            {
                uiLabel.text = format;

                timeleft = updateInterval;
                accum = 0.0F;
                frames = 0;
            }
        }
    }
}
