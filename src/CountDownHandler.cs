using UnityEngine;

/// <summary>
/// Shows 3, 2, 1, GO, then starts the race. Offline the start time is local Time.time. Online it is
/// a PhotonNetwork.time value chosen by the master client, so both players count against the same
/// clock.
/// </summary>
public class CountDownHandler : Photon.MonoBehaviour 
{
	private UILabel uiLabelCounter;
	private TweenScale tweenScale;
	public AudioSource audioThree;
	public AudioSource audioTwo;
	public AudioSource audioOne;
	public AudioSource audioGo;
	public GameObject levelMusic;

	public UILabel uiLabelWaitingForOpponent;

	private double gameStartAtTime;
	private double timeLastCount = double.MinValue;
	private int counter = 3;


	void Start () 
	{
		uiLabelCounter = GetComponent<UILabel>();
		tweenScale = uiLabelCounter.GetComponent<TweenScale>();

		if(GameGlobals.gameType == GameType.MultiPlayerOnline)
		{
			// show wait text
			uiLabelWaitingForOpponent.gameObject.SetActive(true);

			// tell MASTER CLIENT level is loaded and they should start count down for both players
			if(!PhotonNetwork.isMasterClient)
			{
				// Only the non-master sends this. The master's own countdown also waits for it,
				// since gameStartAtTime stays 0 until LevelStartsAtTime arrives.
				photonView.RPC("LevelLoadingComplete", PhotonTargets.MasterClient );
			}
		}
		else // NOT multiplayerONLINE, so start it on local timing
		{
			// Example: loaded at t = 10, start at 14. Ticks begin once 4 s or less remain, so 3,
			// 2, 1 and GO play about a second apart from t = 10, and the race starts one tick
			// after GO, near t = 14.
			gameStartAtTime = Time.time+4;
		}
	}


	void Update () 
	{
		// 0 means no start time is known yet; nothing shows or counts until one is set.
		if(gameStartAtTime != 0)
		{
			// display numbers
			uiLabelCounter.text = (counter + 1) + "";
	
			if(counter== -1)
			{
				uiLabelCounter.text = "GO";
			}

			// start level
			if(counter < -1)
			{	
				GameGlobals.StartRace();

				// start level music
				if(levelMusic != null)
				{
					levelMusic.SetActive(true);
				}

				// Destroying this object ends the countdown, so StartRace runs only once.
				Destroy(gameObject); 
			}
	
			// count down 1 second
			if(GameGlobals.gameType == GameType.MultiPlayerOnline)
			{
				double timeToStart = gameStartAtTime - PhotonNetwork.time;
			
				// A tick fires on the first frame more than 1 s after the previous one, so each
				// interval runs slightly over a second.
				if(timeToStart <= 4 && PhotonNetwork.time - timeLastCount > 1.0) //count down 1 second
				{
					OnCount1Sec();
				}
			}
			else // normal mode
			{
				double timeToStart = gameStartAtTime - Time.time;
				
				if(timeToStart <= 4 && Time.time - timeLastCount > 1.0) //count down 1 second
				{
					OnCount1Sec();
				}
			}
		}
	}

	public void OnCount1Sec()
	{
		// tween
		tweenScale.ResetToBeginning();
		tweenScale.PlayForward();

		// audio
		if(counter == 3)
		{
							audioThree.Play();
		}
		
		if(counter == 2)
		{
							audioTwo.Play();
		}

		if(counter == 1)
		{
							audioOne.Play();
		}
		if(counter == 0)
		{
							audioGo.Play();
		}

		// ready for next count down
		counter--;

		// remember when last count was done
		if(GameGlobals.gameType == GameType.MultiPlayerOnline)
		{
			timeLastCount = PhotonNetwork.time;
		}
		else
		{
			timeLastCount = Time.time;
		}
	}

	// MULTIPLAYER EVENTS ON MASTER CLIENT!
	[PunRPC]
	public void LevelLoadingComplete()
	{
		Utils.DebugLog ("RPC RECEIVED LevelLoadingComplete" );
		
		// factor get equal timing on both apple please :)
		photonView.RPC("LevelStartsAtTime", PhotonTargets.All, PhotonNetwork.time + ( 4 ) ); 
		
		Utils.DebugLog ("RPC SENT LevelStartsAtTime: " + (PhotonNetwork.time + 4) );
	}
	
	[PunRPC]
	public void LevelStartsAtTime(double networkTime)
	{
		Utils.DebugLog ("RPC RECEIVED LevelStartsAtTime : " + networkTime );
		Utils.DebugLog ("current network time is : " + PhotonNetwork.time );
		
		gameStartAtTime = networkTime;
		
		// hide wait label
		uiLabelWaitingForOpponent.gameObject.SetActive(false);
	}
}
