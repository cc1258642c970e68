using UnityEngine;

/// <summary>
/// Each OnCountDown call lowers the count by one; Start makes the first call.
/// </summary>
public class GUIAdsHandler : MonoBehaviour 
{
	public UIPanel uiPanelCountDown;
	public UIPanel uiPanelCountDownCompleted;
	public UILabel uiLabelCountDown;
	public UILabel uiLabelIAPPrice;
	private int countDown = 11;
	bool isLoadInvoked;

	void Start () 
	{
		isLoadInvoked = false;

		uiPanelCountDown.gameObject.SetActive(true);

		OnCountDown();

		// fire event to change the ads to the ads screen
		OSCommunication.FireShowAds();
		Utils.DebugLog("FireShowAds() called");


		// set actual add price if we got it
		if(GameGlobals.IAP_AllInclusivePriceString != string.Empty)
		{
			// Without a price string the label keeps its design-time text.
			uiLabelIAPPrice.text = GameGlobals.IAP_AllInclusivePriceString;
		}
	}

	void Update () 
	{
	
	}

	public void OnCountDown()
	{	
		// From 11, the first call shows 10, the eleventh shows 0, and the twelfth starts the load.
		countDown--;

		// load level and finish countdown
		if(countDown < 0)
		{
			// load only once
			if(!isLoadInvoked)
			{
				// invoke animation close in X seconds to prevent mass looading of scenes by pushing the button repeatedly
				uiPanelCountDown.gameObject.SetActive(false);
				uiPanelCountDownCompleted.gameObject.SetActive(true);

				// isLoadInvoked stops later calls from scheduling the load again.
				Invoke("LoadScene",0.5f);

				isLoadInvoked = true;
			}
		}
		else
		{
			// keep counting
			uiLabelCountDown.text = countDown.ToString();
		}
	}

	// buttons
	public void OnPurchase()
	{
		OSCommunication.FireIAPRequestBuy();
	}

	// functions
	public void LoadScene()
	{
		Application.LoadLevel(GameGlobals.sceneToLoad);
	}
}
