/*
 * Colors a car body's first material once in Start. The Player-tagged car uses a hex string saved
 * for the selected car, or white if none is saved. Other cars get blue, and useFixedColor
 * overrides both. SetColor lets a relay recolor the car later.
 */
using UnityEngine;


public class CarColorFK : MonoBehaviour 
{
	public Renderer carRenderer;
	private Color randomColor = new Color(1, 1, 1, 1);

	public bool useFixedColor = false;
	public Color fixedColor = new Color(1, 1, 1, 1);


	void Awake() 
	{
	}

	void Start() 
	{
		// Single time retrieval
		if(tag == "Player")
		{
			// The key is the selected car's name plus "_color", so a car saved as STOOGE reads
			// STOOGE_color.
			if(PlayerPrefs.HasKey(PlayerPrefs.GetString("SelectedCar") + "_color") == true)
			{
				this.carRenderer.transform.GetComponent<Renderer>().materials[0].color = Utils.HexToColor(PlayerPrefs.GetString(PlayerPrefs.GetString("SelectedCar") + "_color"));
			}
			else
			{
				this.carRenderer.transform.GetComponent<Renderer>().materials[0].color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			}
		}
		else
		{
			// Set AI cars default color
			this.carRenderer.transform.GetComponent<Renderer>().materials[0].color = new Color(0f, 0f, 1.0f, 1.0f);
		}

		// This is checked last, so the inspector color wins over both the saved color and the
		// default colors.
		if(this.useFixedColor == true)
		{
			this.carRenderer.transform.GetComponent<Renderer>().materials[0].color = this.fixedColor;
		}
	}

	void Update () 
	{
	}

	void ChangeColor()
	{
		// Each channel is drawn from 0 to 1.01 and then clamped to 0.2–0.9, so 0.05 becomes 0.2
		// and 0.97 becomes 0.9.
		this.randomColor.r = Random.Range(0.0f, 1.01f);
		this.randomColor.g = Random.Range(0.0f, 1.01f);
		this.randomColor.b = Random.Range(0.0f, 1.01f);
		
		// Extra!
		this.randomColor.r = Mathf.Clamp(this.randomColor.r, 0.2f, 0.9f);
		this.randomColor.g = Mathf.Clamp(this.randomColor.g, 0.2f, 0.9f);
		this.randomColor.b = Mathf.Clamp(this.randomColor.b, 0.2f, 0.9f);
		
		this.carRenderer.transform.GetComponent<Renderer>().materials[0].color = this.randomColor;
	}

	// Sends message to backing color gameObject from CarColorRelay which sits on the hub, passes to front car body
	void SetColor(Color color)
	{
		this.carRenderer.transform.GetComponent<Renderer>().materials[0].color = color;
	}
}
