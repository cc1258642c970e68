/*
 * Backs the in-game graphics panel: it cycles Unity's quality levels, saves the choice to
 * PlayerPrefs and shows the active level's name. It also toggles an FPS/debug container.
 */
using UnityEngine;

public class InGameGraphicsSettingsHandler : MonoBehaviour
{
	[Header("Labels")]
	public UILabel uiLabelQuality;
	public UILabel uiLabelFPSButton;

	[Header("Containers")]
	public GameObject uiDebug;

	void Start()
	{
		UpdateQuality();
	}

	public void OnChangeQuality()
	{
		int qualityLevel = QualitySettings.GetQualityLevel();
		qualityLevel++;

		// Wraps around after the last level, e.g. with six levels, index 5 goes to 0.
		if(qualityLevel > QualitySettings.names.Length-1)
		{
			qualityLevel = 0;
		}

		// The second argument also applies the expensive changes, such as anti-aliasing.
		QualitySettings.SetQualityLevel(qualityLevel, true);
		PlayerPrefs.SetInt("GraphicsQualityLevel", QualitySettings.GetQualityLevel());
		PlayerPrefs.Save();
		UpdateQuality();
	}

	public void UpdateQuality()
	{
		uiLabelQuality.text = "QUALITY: " + QualitySettings.names[QualitySettings.GetQualityLevel()];
	}

	public void UpdateDebug()
	{
		// Uses the container's current visibility as the toggle state and makes the button label
		// name the opposite action.
		if(uiDebug.activeInHierarchy)
		{
			uiDebug.SetActive(false);
			uiLabelFPSButton.text = "FPS: SHOW";
		}
		else
		{
			uiDebug.SetActive(true);
			uiLabelFPSButton.text = "FPS: HIDE";
		}
	}
}
