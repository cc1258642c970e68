/*
 * Tints its sprite once at start from a hex colour string.
 */
using UnityEngine;

public class GarageCarColorPickerGUI : MonoBehaviour 
{
	public string colorHex;
	public UISprite uiSprite;

	void Start () 
	{
		uiSprite.color = Utils.HexToColor(colorHex);
	}

	void Update () 
	{
	
	}
}
