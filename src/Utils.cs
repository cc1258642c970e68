// Every script but GameGlobals calls Utils and GameType without naming where they stand.
global using hedgehog.tools;
global using GameType = GameGlobals.GameType;
using UnityEngine;

namespace hedgehog.tools
{
	public static class Utils
	{
		// Device ids that may test purchases; none is known to this build.
		static readonly string[] testDeviceIDs = { };

		static readonly string[] randomNameFirst = { "Speedy", "Turbo", "Nitro", "Rapid", "Swift", "Blazing", "Rocket", "Thunder" };
		static readonly string[] randomNameLast = { "Driver", "Racer", "Rider", "Pilot", "Wheels", "Drifter" };

		public static void DebugLog(string message)
		{
			Debug.Log(message);
		}

		public static void DebugLogError(string message)
		{
			Debug.LogError(message);
		}

		// "RRGGBBAA" hex, e.g. "FF0000FF" is opaque red
		public static Color HexToColor(string hex)
		{
			byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
			byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
			byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
			byte a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
			return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
		}

		public static bool isTestDevice()
		{
			return System.Array.IndexOf(testDeviceIDs, SystemInfo.deviceUniqueIdentifier) != -1;
		}

		// Given to a driver who saves an empty name
		public static string CreateRandomName()
		{
			return randomNameFirst[Random.Range(0, randomNameFirst.Length)] + randomNameLast[Random.Range(0, randomNameLast.Length)] + Random.Range(10, 100);
		}
	}
}
