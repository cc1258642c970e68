/*
 * Passes a received color on by sending SetColor to each GameObject in gameObjects.
 */
using UnityEngine;

public class CarColorRelay : MonoBehaviour 
{
	public GameObject[] gameObjects;
	
	void Start () {}
	
	void Update () {}
	
	void SetColor(Color color_)
	{
		for (int i = 0; i < gameObjects.Length; i++) 
		{
			gameObjects[i].SendMessage("SetColor", color_);
		}
	}
}
