/*
 * Runs a garage screen that shows one of three car objects at a time and keeps the chosen car, its
 * paint and the coin balance in PlayerPrefs. Start fills the list in a fixed order, restores the
 * index from the "SelectedCar" key, shows that car and then hides the screen. The next and
 * previous handlers shift carIndex, and UpdateCar wraps it, decides between the unlock widget and
 * the paint tools, and saves unlocked cars as the selection. Closing while a locked car is shown
 * snaps back to the saved car, and each recolor costs one coin.
 */
using UnityEngine;

public class GarageGUIHandler : MonoBehaviour {

	[Header("Cars")]
	public GameObject maxiCarGameObject;
	public GameObject beastCarObject;
	public GameObject standardCarObject;

	[Header("Labels")]
	public UILabel uiLabelCarName;

	[Header("Unlock")]
	public UIWidget uiWidgetUnlockControl;

	[Header("Coins")]
	public UILabel uiLabelCoinsLeft;
	public TweenColor uiTweenColorNoCoinsLeft;
	public UIWidget uiWidgetSubtract;
	public TweenPosition uiWidgetSubtractTweenPosition;

	[Header("Paint")]
	public GameObject gameObjectPaintTools;

	[Header("Audio")]
	public AudioSource audioPayment;
	public AudioSource audioNegative;

	public BetterList<GameObject> carObjects = new BetterList<GameObject>();

	int carIndex = 0;

	string carNameFriendlyName;

	/// <summary>
	/// The order matters: the list must be filled before SetupCorrectCarInGarage searches it and
	/// UpdateCar indexes into it.
	/// </summary>
	void Start () {

		//Populate what new cars to show in the garage
		carObjects.Add(standardCarObject);
		carObjects.Add(maxiCarGameObject);
		carObjects.Add(beastCarObject);

		SetupCorrectCarInGarage();

		//Make sure that the selected car is shown
		UpdateCar();

		gameObject.SetActive(false);
	}
	
	void Update () {
		// Reading the balance every frame lets the coin spent in OnCarColorChange show at once.
		uiLabelCoinsLeft.text = PlayerPrefs.GetInt("coins").ToString();
	}

	public void OnNextCar() {
		carIndex++;
		UpdateCar();
	}
	public void OnPreviousCar() {
		carIndex--;
		UpdateCar();
	}

	/// <summary>
	/// The wrap fixes only one step out of range: with three cars, index 3 becomes 0 and -1 becomes
	/// 2.
	/// </summary>
	public void UpdateCar() {

		//Wrap around
		if(carIndex>carObjects.size-1) {
			carIndex = 0;
		} else if(carIndex<0) {
			carIndex = (carObjects.size-1);
		}
		
		//Disable all the cars
		for (int i = 0; i < carObjects.size; i++) {
			carObjects[i].SetActive(false);
		}
		
		//Enable the current Index of the car we are watching
		carObjects[carIndex].SetActive(true);

		//Name of the car
		carNameFriendlyName = Cars.GameObjectToCarName(carObjects[carIndex].name);
		uiLabelCarName.text = carNameFriendlyName;

		//If the car is unlocked, make sure to show that
		if(PlayerPrefs.HasKey(carNameFriendlyName+"_unlocked")) {
			PlayerPrefs.SetString("SelectedCar",carNameFriendlyName);
			PlayerPrefs.Save();
			uiWidgetUnlockControl.gameObject.SetActive(false);
			gameObjectPaintTools.SetActive(true);
		} else if(carNameFriendlyName == "STOOGE") {
			PlayerPrefs.SetString("SelectedCar","STOOGE");
			PlayerPrefs.Save();
			uiWidgetUnlockControl.gameObject.SetActive(false);
			gameObjectPaintTools.SetActive(true);
		} else {

			uiWidgetUnlockControl.gameObject.SetActive(true);
			gameObjectPaintTools.SetActive(false);
		}

	}

	/// <summary>
	/// If more than one car matches, the last match wins. If none matches, carIndex keeps its
	/// current value.
	/// </summary>
	public void SetupCorrectCarInGarage() {

		//Don't show the last car, instead snap back to the correct car
		if(PlayerPrefs.HasKey("SelectedCar")) {
				
			for (int i = 0; i < carObjects.size; i++) {
				string carObjectFriendlyCarName = Cars.GameObjectToCarName(carObjects[i].name);
				if(carObjectFriendlyCarName == PlayerPrefs.GetString("SelectedCar")) {
					carIndex = i;
				}
			}

		} else {
			carIndex = 0;
		}
	
	}

	public void OnCloseGarage() {

		// STOOGE needs no unlock key, so the car being shown is kept as is.
		if(carNameFriendlyName=="STOOGE") {
			
			
		} else if(!PlayerPrefs.HasKey(carNameFriendlyName+"_unlocked")) {
			SetupCorrectCarInGarage();
			UpdateCar();
		}
	}

	public void OnCarColorChange(string hexCarColor) {
		int coins = PlayerPrefs.GetInt ("coins");

		if (coins > 0) {
			// The paint tools are active only for unlocked cars or STOOGE. For those cars
			// UpdateCar has just saved SelectedCar, so the color key below belongs to the car
			// being shown.
			carObjects [carIndex].SendMessage ("SetColor", Utils.HexToColor (hexCarColor));

			PlayerPrefs.SetString (PlayerPrefs.GetString ("SelectedCar") + "_color", hexCarColor);

			//Show the "-1"
			uiWidgetSubtract.gameObject.SetActive (true);
			uiWidgetSubtractTweenPosition.ResetToBeginning ();
			uiWidgetSubtractTweenPosition.PlayForward ();

			audioPayment.Play ();
			PlayerPrefs.SetInt ("coins", coins - 1);
		} else {
			uiTweenColorNoCoinsLeft.ResetToBeginning ();
			uiTweenColorNoCoinsLeft.PlayForward ();

			audioNegative.Play();
		}

	}


}
