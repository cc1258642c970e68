/*
 * Runs game-wide setup when the scene starts: the country code, the debug flag, analytics and
 * GameSetup. Static flags in GameGlobals keep analytics and GameSetup from starting more than
 * once, even if the scene loads again.
 */
using UnityEngine;
using System.Globalization;
using DeltaDNA;

public class TrafficRace3DSetup : MonoBehaviour {

	void Start () {

		//platform region or default empty
		if (GameGlobals.originalCountryCode.Length == 0 && Application.platform == RuntimePlatform.WP8Player) {
			GameGlobals.originalCountryCode = RegionInfo.CurrentRegion.TwoLetterISORegionName;
		}

		//editor uses the US highscore list
		if (Application.platform == RuntimePlatform.WindowsEditor) {
			// In the editor, the country is forced to US and debug output is enabled.
			GameGlobals.originalCountryCode = "US";
			GameGlobals.isDebugEnabled = true;
		} else {
			GameGlobals.isDebugEnabled = false;
		}
		
		if (!GameGlobals.analyticsStarted) {
			DDNA.Instance.ClientVersion = GameGlobals.gameVersion;
            DDNA.Instance.StartSDK("YOUR_DELTADNA_ENVIRONMENT_KEY", "http://collect-YOUR_APP_ID.deltadna.net/collect/api", "http://engage-YOUR_APP_ID.deltadna.net", DDNA.AUTO_GENERATED_USER_ID);
			GameGlobals.analyticsStarted = true;
		}
		
		if (!GameGlobals.isGameSetupDone) {
			GameGlobals.GameSetup();
			GameGlobals.isGameSetupDone = true;
		}
	}
}
