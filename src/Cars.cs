/*
 * Translates between car prefab object names, UI sprite names and display names using fixed string
 * comparisons. Unknown input yields a "Not found" string instead of throwing.
 */
using UnityEngine;

// Handles translation between in game object names and friendly names
public static class Cars {

	public static string GameObjectToCarName(string gameObject) { 
		// An unknown name comes back as "Not found: " followed by the input.
		string returnValue = "Not found: " + gameObject;

		if (gameObject == "EDY_MiniCooper") {
			returnValue = "MAXI";
		} else if (gameObject == "EDY_Car60_ClassicMuscles") {
			returnValue = "BEAST";
		} else if (gameObject == "EDY_Standard") {
			returnValue = "STOOGE";
		}
		return returnValue;
	}

	/// <summary>
	/// Only two sprites are mapped; STOOGE has no sprite entry.
	/// </summary>
	public static string UISpriteObjectToCarName(string gameObject) { 
		string returnValue = "Not found: " + gameObject;
		
		if (gameObject == "BeastCarSprite") {
			returnValue = "BEAST";
		} else if (gameObject == "MaxiCarSprite") {
			returnValue = "MAXI";
		}
		return returnValue;
	}

	public static string FriendlyCarNameToObjectName(string friendlyCarName) {
		// Unlike the other lookups, this one leaves out the input from the result and also logs an
		// error.
		string returnValue = "Not found";
		if (friendlyCarName == "MAXI") {
			returnValue = "EDY_MiniCooper";
		} else if (friendlyCarName == "BEAST") {
			returnValue = "EDY_Car60_ClassicMuscles";
		} else if (friendlyCarName == "STOOGE") {
			returnValue = "EDY_Standard";
		} else {
			Utils.DebugLogError("Cannot find car object name based on friendly name: " + friendlyCarName);
		}
		return returnValue;
	}

}
