/*
 * Gives an AI car a random color once in Awake by writing the _CarColor shader property of the
 * renderer's first material.
 */
using UnityEngine;

public class SetCarColorAI : MonoBehaviour 
{
	public Renderer carRenderer;

	public bool isRandomColor = true;

	// Local use
	private Color randomColor = new Color(1, 1, 1, 1);
	
	void Awake() 
	{
		if(isRandomColor)
		{
			ChangeColor();
		}
	}
	
	
	void ChangeColor()
	{
		// AI Cars
		if(isRandomColor)
		{
			this.randomColor.r = Random.Range(0.0f, 1.01f);
			this.randomColor.g = Random.Range(0.0f, 1.01f);
			this.randomColor.b = Random.Range(0.0f, 1.01f);
			// Each channel is clamped to 0.2–0.9, so a draw of 1.0 becomes 0.9 and a draw of 0.1
			// becomes 0.2.
			this.randomColor.r = Mathf.Clamp(this.randomColor.r, 0.2f, 0.9f);
			this.randomColor.g = Mathf.Clamp(this.randomColor.g, 0.2f, 0.9f);
			this.randomColor.b = Mathf.Clamp(this.randomColor.b, 0.2f, 0.9f);
			
			this.carRenderer.transform.GetComponent<Renderer>().materials[0].SetColor("_CarColor", this.randomColor);
		}
	}
}
