using UnityEngine;
using DeltaDNA;

/// <summary>
/// Slot machine for coins and locked cars. The outcome is fixed in ResetWheels before the wheels
/// tween, and each wheel's last grid child is the icon it is treated as stopping on.
/// </summary>
public class CasinoHandler : MonoBehaviour 
{
	[Header("Winnable Objects")]
	public GameObject beastCarIcon;
	public GameObject maxiCarIcon;
	public GameObject coinIcon;
	public UIGrid uiGridWheel1;
	public UIGrid uiGridWheel2;
	public UIGrid uiGridWheel3;
	private TweenPosition tweenPositionWheel1;
	private TweenPosition tweenPositionWheel2;
	private TweenPosition tweenPositionWheel3;

	[Header("Rollig audio objects")]
	public GameObject audioRollingObject;
	public AudioSource audioRollingStopObject;
	public AudioSource audioWin;

	[Header("start button")]
	public UIButton uiButtonStart;

	[Header("Coins")]
	public UILabel uiLabelCoinsLeft;
	public AudioSource audioSourceInvalid;
	public TweenColor tweenColorToLittleCoins;

	[Header("CoinsWon")]
	public UIWidget uiWidgetCoinsWon;
	public AudioSource audioCoinsWon;
	public TweenPosition tweenPositionCoinsWon;

	[Header("Garage UI")]
	public GarageGUIHandler garageGUIHandler;
	private int lastIconIndexWheel1 = -1;
	private int lastIconIndexWheel2 = -1;
	private int lastIconIndexWheel3 = -1;
	private GameObject lastIconOnWheel1;
	private GameObject lastIconOnWheel2;
	private GameObject lastIconOnWheel3;
	private string lastIconName1 = string.Empty;
	private string lastIconName2 = string.Empty;
	private string lastIconName3 = string.Empty;
	

	public BetterList<GameObject> winnableGameObjects = new BetterList<GameObject>();
	private bool playerWon;
	private string nameOfWonObject = string.Empty;
	private float baseChanceToWin = 0.1f;			// random chance of winning (when all objects are different icons)


	/// <summary>
	/// The tween lookups must come before OnCasinoOpen, which builds the first set of wheels.
	/// </summary>
	void Start () 
	{
		tweenPositionWheel1 = uiGridWheel1.GetComponent<TweenPosition>();
		tweenPositionWheel2 = uiGridWheel2.GetComponent<TweenPosition>();
		tweenPositionWheel3 = uiGridWheel3.GetComponent<TweenPosition>();
		OnCasinoOpen();
	}

	/// <summary>
	/// Read every frame so coin changes made elsewhere show here too.
	/// </summary>
	void Update ()
	{
		// coins left
		uiLabelCoinsLeft.text = PlayerPrefs.GetInt("coins").ToString();
	}


	// build all wheels new
	// remember last icon of every wheel so all wheels starts with their last icon
	// or a randomly last icon when others where different
	private void ResetWheels()
	{
		// reset won object name
		nameOfWonObject = string.Empty;

		// build wheels
		BuildRandomWheels(uiGridWheel1, lastIconIndexWheel1);
		BuildRandomWheels(uiGridWheel2, lastIconIndexWheel2);
		BuildRandomWheels(uiGridWheel3, lastIconIndexWheel3);

		// reposition grids
		uiGridWheel1.Reposition();
		uiGridWheel2.Reposition();
		uiGridWheel3.Reposition();

		// store last item on the wheel
		lastIconOnWheel1 = uiGridWheel1.GetChildList()[uiGridWheel1.GetChildList().Count -1].gameObject;
		lastIconOnWheel2 = uiGridWheel2.GetChildList()[uiGridWheel2.GetChildList().Count -1].gameObject;
		lastIconOnWheel3 = uiGridWheel3.GetChildList()[uiGridWheel3.GetChildList().Count -1].gameObject;
		lastIconName1 = lastIconOnWheel1.name.Replace("(Clone)",string.Empty);
		lastIconName2 = lastIconOnWheel2.name.Replace("(Clone)",string.Empty);
		lastIconName3 = lastIconOnWheel3.name.Replace("(Clone)",string.Empty);

		// get index numbers of the last icons in the winnableGameObjects list
		lastIconIndexWheel1 = FindIndexWinnableObjects(lastIconName1);
		lastIconIndexWheel2 = FindIndexWinnableObjects(lastIconName2);
		lastIconIndexWheel3 = FindIndexWinnableObjects(lastIconName3);


		// if last icon on all wheels is the same, the player will win this one
		// this is ok because it's like a blasted fair jackpot, it's just bad luck when it doesn't happen
		if((lastIconName1 == lastIconName2) && (lastIconName1 == lastIconName3) )
		{
			// A natural match happens with probability 1/n² for n icons, e.g. 1/9 while both cars
			// are locked. With only the coin icon left, every spin wins coins.
			nameOfWonObject = lastIconName1;
			playerWon = true;
			Utils.DebugLog("Player won random way: " + nameOfWonObject);
		}
		// oh oh, icons are lined diferently... 
		// but there is a chance to win as well, show the winning icon on all these posiotions as they are random anyway!
		else if( Random.Range( 0.0f, 1.0f ) <= baseChanceToWin ) 
		{
			// Extra 10% win on non-matching rolls; with three icons the total is about 1/9 + 8/9 ×
			// 0.1 ≈ 0.2 per spin.
			playerWon = true;
		}
		else
		{
			playerWon = false;
		}

		// if the player won and the random way wasn't married to a winning icon, show some winning icon!
		if(playerWon && nameOfWonObject == string.Empty)
		{
			// select what the player won
			GameObject wonGameObject = winnableGameObjects[Random.Range(0, winnableGameObjects.size)];
			Utils.DebugLog("wonGameObject=" + wonGameObject.name );

			// display the correct icon (the wonGameObject)
			NGUITools.Destroy( uiGridWheel1.GetChildList()[uiGridWheel1.GetChildList().Count -1].gameObject);
			NGUITools.Destroy( uiGridWheel2.GetChildList()[uiGridWheel2.GetChildList().Count -1].gameObject);
			NGUITools.Destroy( uiGridWheel3.GetChildList()[uiGridWheel3.GetChildList().Count -1].gameObject);

			NGUITools.AddChild(uiGridWheel1.gameObject, wonGameObject);
			NGUITools.AddChild(uiGridWheel2.gameObject, wonGameObject);
			NGUITools.AddChild(uiGridWheel3.gameObject, wonGameObject);
			uiGridWheel1.Reposition();
			uiGridWheel2.Reposition();
			uiGridWheel3.Reposition();

			// player won something that is valuable
			nameOfWonObject = wonGameObject.name.Replace("(Clone)",string.Empty);
			lastIconIndexWheel1 = lastIconIndexWheel2 = lastIconIndexWheel3 = FindIndexWinnableObjects(nameOfWonObject);
			Utils.DebugLog("Player won fake way: " + nameOfWonObject);
		}
		else if( !playerWon )
		{
			// play lost :(
			Utils.DebugLog("Player lost!");
		}
	}

	/// <summary>
	/// Fills a wheel with 30 icons. The first is the icon this wheel last stopped on, so a new spin
	/// starts where the previous one ended; -1 means none is known and a random icon is used.
	/// </summary>
	private void BuildRandomWheels( UIGrid uiGridToBuild, int lastIconIndexOnWheel)
	{	
		NGUITools.DestroyChildren(uiGridToBuild.gameObject.transform);

		for(int i = 0; i < 30; i++)
		{
			// very first item on the list will be the last one seen before reset
			if(i == 0 && lastIconIndexOnWheel != -1 )
			{
				NGUITools.AddChild(uiGridToBuild.gameObject, winnableGameObjects[lastIconIndexOnWheel]);
			}
			else
			{
				NGUITools.AddChild(uiGridToBuild.gameObject, winnableGameObjects[Random.Range(0, winnableGameObjects.size)]);
			}
		}
	}

	// buttons
	public void OnInsertCoin()
	{
		// The coin is taken before rolling. The start button stays disabled until
		// OnLastWheelTweenPositionCompleted re-enables it, so a spin cannot restart mid-roll.
		if(PlayerPrefs.GetInt("coins") > 0) // insert coin and roll
		{
			PlayerPrefs.SetInt("coins",PlayerPrefs.GetInt("coins") - 1);

			ResetWheels();

			tweenPositionWheel1.ResetToBeginning();
			tweenPositionWheel1.PlayForward();

			tweenPositionWheel2.ResetToBeginning();
			tweenPositionWheel2.PlayForward();

			tweenPositionWheel3.ResetToBeginning();
			tweenPositionWheel3.PlayForward();

			audioRollingObject.SetActive(true);

			uiButtonStart.isEnabled = false;	// be patient :)
		}
		else // not enough coins, wait for add
		{	
			// to little coins
			audioSourceInvalid.Play();
			// With zero coins nothing rolls; only the beep and the colour tween play.
			tweenColorToLittleCoins.ResetToBeginning();
			tweenColorToLittleCoins.PlayForward();
		}
	}

	public void OnWheel1or2TweenPositionCompleted()
	{
		audioRollingStopObject.Play();
	}

	/// <summary>
	/// Prizes are paid only here, after the last wheel stops; playerWon and nameOfWonObject were
	/// set by ResetWheels when the coin went in.
	/// </summary>
	public void OnLastWheelTweenPositionCompleted()
	{
		audioRollingObject.SetActive(false);
		audioRollingStopObject.Play();

		uiButtonStart.isEnabled = true;	

		// give out the price :)
		if(playerWon) // player won some extra point! ... or a nice car!!
		{						
			// coins won
			if(nameOfWonObject == "CoinSprite")
			{
				// A coin win is recognised by the name "CoinSprite", which must match the coin
				// icon's prefab name. It pays 5, so one coin spent nets +4.
				PlayerPrefs.SetInt("coins",PlayerPrefs.GetInt("coins") + 5);
				
				uiWidgetCoinsWon.gameObject.SetActive(true);
				tweenPositionCoinsWon.ResetToBeginning();
				tweenPositionCoinsWon.PlayForward();
								
				// play audio
				audioCoinsWon.PlayDelayed(0.25f);
			}
			// car won
			else
			{
				// select correct car type based on the compare string of the icon
				string carType = Cars.UISpriteObjectToCarName(nameOfWonObject);
					 						
				// transfer what will be won
				PlayerPrefs.SetInt(carType + "_unlocked",1);

				// save what car was won so we can still load the right car in the garage
				PlayerPrefs.SetString("SelectedCar",carType);
				// Once a car's "_unlocked" key exists, the next OnCasinoOpen leaves that car off
				// the wheels, since only HasKey is checked, not the value.
				PlayerPrefs.Save();
								
				garageGUIHandler.SetupCorrectCarInGarage();		// configure the right car (spinner amount and all)
				garageGUIHandler.UpdateCar();					// display new car

				// play win audio
				audioWin.PlayDelayed(0.25f);

				// hide start button
				uiButtonStart.gameObject.SetActive(false);

				// log the unlock do DDNA
				EventBuilder eventProperties = new EventBuilder().AddParam("carName", carType);
				DDNA.Instance.RecordEvent("unlockCar", eventProperties);
				
				// The start button stays hidden until CloseCasino runs 2.5 s later, so no spin can
				// start while the car win plays out.
				Invoke("CloseCasino",2.5f);
			}
		}
		else
		{
			// play loose audio
			audioSourceInvalid.PlayDelayed(0.25f);		// use the beeper as the game over audio
		}
	}

	// functions
	public void OnCasinoOpen()	// reset all thats need to be reset on casino screen open (after a bonus)
	{
		// clear all icons
		winnableGameObjects.Clear();

		// check for unlocked cars (MAXI/BEAST)
		if(!PlayerPrefs.HasKey("MAXI_unlocked"))
		{
			// Unlocked cars are left off the list; the coin icon is always added, so the list is
			// never empty.
			winnableGameObjects.Add(maxiCarIcon);
		}
		
		if(!PlayerPrefs.HasKey("BEAST_unlocked"))
		{
			winnableGameObjects.Add(beastCarIcon);
		}
		
		// add the coins
		winnableGameObjects.Add(coinIcon);

		// set all wheels and objects the correct way
		ResetWheels();
	}

	/// <summary>
	/// Reaching the main menu depends on the exact object name "UI Root - Main Menu".
	/// </summary>
	public void CloseCasino()
	{
		uiButtonStart.gameObject.SetActive(true);
		uiButtonStart.isEnabled = true;
		
		// return to the main menu
		GameObject.Find("UI Root - Main Menu").SendMessage("OnCasinoClose");
	}

	/// <summary>
	/// Returns the last index whose name matches after stripping "(Clone)", or -1 when none does.
	/// </summary>
	public int FindIndexWinnableObjects(string gameObjectName)
	{
		int foundIndex = -1;

		// remove uneeded part
		gameObjectName = gameObjectName.Replace("(Clone)",string.Empty);
				
		// find the correct index number of the object winnableGameObjects list
		for(int i = 0; i < winnableGameObjects.size; i++)
		{
			if(gameObjectName == winnableGameObjects[i].name)
			{
				foundIndex = i;
			}
		}

		return foundIndex;
	}
}
