/*
 * Drives the menu scenes through the host's text commands and checks what a player would see: the
 * loaded scene, which panels are active, label and sprite texts, and what was stored in
 * PlayerPrefs. Each test runs on the fresh device and statics that GameTest sets up, and Start
 * saves anything stored beforehand, so the game opens as a new install holding just those values.
 * A closing Assert.Empty(Faults) checks that the frame loop logged no exception or missing
 * receiver along the way.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuJobTests : HostTest
{
	[Fact]
	public void Job1_StartRunsSetupAndFirstRunOpensDriverSetupLaterRunsDoNot()
	{
		Start("Intro");
		Play("click Intro OnAnimationComplete", "wait 0.1");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.True(DeltaDNA.DDNA.Instance.HasStarted);
		Assert.True(GameGlobals.isFirstRun);
		Assert.Equal(1, PlayerPrefs.GetInt("numberOfTimesPlayed"));
		Assert.NotNull(Active("uiPanelSetupDriver"));
		Assert.Null(Active("uiPanelMain"));
		// Nothing is unlocked on a new device, so the button reads none of nine.
		Assert.Equal("0/9", Active("mainMenuAchivementButtonText").GetComponent<UILabel>().text);

		Play("click uiPanelSetupDriver OnSave");
		// Restart saves PlayerPrefs and resets the engine and statics on the same device, so the
		// next Start reads back the saved driver and play count, giving 2 plays and a cleared
		// first-run flag.
		Restart();
		Start("MainMenu");
		Play("wait 0.1");
		Assert.False(GameGlobals.isFirstRun);
		Assert.Equal(2, PlayerPrefs.GetInt("numberOfTimesPlayed"));
		Assert.NotNull(Active("uiPanelMain"));
		Assert.Null(Active("uiPanelSetupDriver"));
		Assert.Empty(Faults);
	}

	[Fact]
	public void Job2and3_DriverSetupSavesFlagAndNameThenInputModeChoice()
	{
		Start("MainMenu");
		// Two steps back and one forward leave the picker one flag before where it opened. The
		// country label shows that flag's code in lower case.
		Play("wait 0.1", "click uiPanelSetupDriver OnPrevFlag", "click uiPanelSetupDriver OnPrevFlag", "click uiPanelSetupDriver OnNextFlag");
		Assert.Equal("no", Active("uiContryLabel").GetComponent<UILabel>().text);
		// Next reaches the atlas's last flag and stops there.
		Play("click uiPanelSetupDriver OnNextFlag", "click uiPanelSetupDriver OnNextFlag", "click uiPanelSetupDriver OnNextFlag");
		Assert.Equal("us", Active("uiSpriteFlag").GetComponent<UISprite>().spriteName);
		Play("type driverName Ann", "click uiPanelSetupDriver OnSave", "click uiPanelSetupDriver OnDriverClose");
		Assert.Equal("Ann", PlayerPrefs.GetString("playerName"));
		Assert.Equal("us", PlayerPrefs.GetString("CountryCode"));

		Assert.NotNull(Active("uiPanelInputMode"));
		Play("click uiPanelInputMode InputTouch");
		Assert.Equal(1, PlayerPrefs.GetInt("inputMode"));
		Assert.NotNull(Active("uiPanelMain"));

		// Later visits skip the input choice; an empty name gets a random one.
		Play("click uiPanelMain OnDriverOpen", "type driverName", "click uiPanelSetupDriver OnSave", "click uiPanelSetupDriver OnDriverClose");
		Assert.NotNull(Active("uiPanelMain"));
		Assert.NotEqual("", PlayerPrefs.GetString("playerName"));
		Assert.NotEqual("Ann", PlayerPrefs.GetString("playerName"));
		Assert.Empty(Faults);
	}

	[Fact]
	public void Job5_LevelSelectShowsLocksAndStartsOnlyUnlockedLevels()
	{
		// Stored before Start, which saves it, so the game opens on a device that already has a
		// driver name.
		PlayerPrefs.SetString("playerName", "Ann");
		Start("MainMenu");
		Play("wait 0.1", "click uiPanelMain OnSelectLevelOpen", "click uiPanelSelectLevel OnNextLevel");
		Assert.Equal("Race Track - Vega", Active("uiLabelLevelName").GetComponent<UILabel>().text);
		Assert.NotNull(Active("uiWidgetLevelLocked"));
		// Play returns the host's replies. A click on a disabled button answers that it is
		// disabled and does nothing, so the locked level leaves the scene at MainMenu.
		Assert.Equal("uiPanelSelectLevel/uiButtonStart is disabled", Play("click uiPanelSelectLevel/uiButtonStart OnStartLevel"));
		Assert.Equal("MainMenu", Application.loadedLevelName);

		Play("click uiPanelSelectLevel OnPrevLevel", "click uiPanelSelectLevel/uiButtonStart OnStartLevel");
		Assert.Equal("LoadingScreen", Application.loadedLevelName);
		Assert.Equal("RoundHill", GameGlobals.sceneToLoad);
		Assert.Equal(GameGlobals.GameType.SinglePlayer, GameGlobals.gameType);
	}

	[Fact]
	public void Job6_LoadingScreenWaitsForStartOrAutoStartAndAdScreenCountsDown()
	{
		// Set after the constructor reset the statics, so the loading screen opens with RoundHill
		// queued.
		GameGlobals.sceneToLoad = "RoundHill";
		Start("LoadingScreen");
		Play("wait 0.1");
		Assert.Equal("Time < 01:30", Active("uiLabelTime3Star").GetComponent<UILabel>().text);
		// Right after loading, the start button is disabled. After 3.5 s it reads START, yet the
		// scene stays until it is clicked.
		Assert.Equal("LoadingScreen/uiButtonStartLevel is disabled", Play("click LoadingScreen/uiButtonStartLevel OnStartClicked"));
		Play("wait 3.5");
		Assert.Equal("LoadingScreen", Application.loadedLevelName);
		Assert.Equal("START", Active("uiLabelButtonLabel").GetComponent<UILabel>().text);
		Play("click LoadingScreen/uiButtonStartLevel OnStartClicked", "wait 0.1");
		Assert.Equal("RoundHill", Application.loadedLevelName);

		// Auto start marks its button X and moves on to the level within 3.2 s with no click.
		Play("load LoadingScreen", "click LoadingScreen OnAutoStartClicked");
		Assert.Equal("X", Active("uiLabelButtonAutoStart").GetComponent<UILabel>().text);
		Play("wait 3.2");
		Assert.Equal("RoundHill", Application.loadedLevelName);

		var console = new StringWriter();
		System.Console.SetOut(console);
		Play("load AdScene", "click AdScene OnPurchase");
		Assert.Contains("[phone] store: purchase not paid", console.ToString());
		Assert.Equal("10", Active("uiLabelCountDown").GetComponent<UILabel>().text);
		// Ten ticks take the counter from 10 to 0. The eleventh shows the completed panel, and 0.6
		// s later the level loads.
		for (int i = 0; i < 10; i++) Play("click AdScene OnCountDown");
		Assert.Equal("0", Active("uiLabelCountDown").GetComponent<UILabel>().text);
		Play("click AdScene OnCountDown");
		Assert.NotNull(Active("uiPanelCountDownCompleted"));
		Play("wait 0.6");
		Assert.Equal("RoundHill", Application.loadedLevelName);
		Assert.Empty(Faults);
	}

	[Fact]
	public void Job10_GarageBrowsesCarsAndPaintsForACoin()
	{
		PlayerPrefs.SetString("playerName", "Ann");
		Start("MainMenu");
		Play("wait 0.1", "click uiPanelMain OnGarageOpen");
		Assert.Equal("STOOGE", Active("uiLabelCarName").GetComponent<UILabel>().text);
		Assert.NotNull(Active("PaintTools"));
		Play("click uiPanelGarage OnNextCar");
		Assert.Equal("MAXI", Active("uiLabelCarName").GetComponent<UILabel>().text);
		Assert.NotNull(Active("uiWidgetUnlockControl"));
		Assert.Null(Active("PaintTools"));
		Play("click uiPanelGarage OnPreviousCar");

		AudioSource negative = Active("audioNegative").GetComponent<AudioSource>();
		// A new device has no coins, so painting plays the negative sound and stores no colour.
		Play("click PaintFF0000FF OnCarColorChange FF0000FF");
		Assert.True(negative.isPlaying);
		Assert.False(PlayerPrefs.HasKey("STOOGE_color"));

		PlayerPrefs.SetInt("coins", 2);
		// With 2 coins the paint costs one, leaving 1. The colour is stored under the car's name
		// plus _color, and the garage car's first material turns red.
		Play("click PaintFF0000FF OnCarColorChange FF0000FF");
		Assert.Equal(1, PlayerPrefs.GetInt("coins"));
		Assert.Equal("FF0000FF", PlayerPrefs.GetString("STOOGE_color"));
		Assert.Equal(Color.red, Active("EDY_Standard").GetComponent<Renderer>().materials[0].color);
		Assert.Equal("1", Active("uiPanelGarage/uiLabelCoinsLeft").GetComponent<UILabel>().text);

		Play("click uiPanelGarage OnNextCar", "click uiPanelGarage OnGarageClose");
		Assert.NotNull(Active("uiPanelMain"));
		Assert.Equal("STOOGE", PlayerPrefs.GetString("SelectedCar"));
		Assert.Empty(Faults);

		// The paint is kept: the garage car shows it after a restart.
		Restart();
		Start("MainMenu");
		Play("wait 0.1");
		Assert.Equal(Color.red, Active("EDY_Standard").GetComponent<Renderer>().materials[0].color);
	}

	[Fact]
	public void Job11_CasinoTakesACoinAndPaysOrRefuses()
	{
		PlayerPrefs.SetString("playerName", "Ann");
		Start("MainMenu");
		Play("wait 0.1", "click uiPanelMain OnCasinoOpen");
		Assert.NotNull(Active("uiPanelCasino"));
		Play("click uiPanelCasino OnInsertCoin");
		Assert.True(Active("audioSourceInvalid").GetComponent<AudioSource>().isPlaying);

		// Spins until one wins; each spin costs one coin and a coin win pays five.
		PlayerPrefs.SetInt("coins", 100);
		// Stops early once the casino panel closes, which a car win does, or on a coin win's
		// return. The limit is 100 spins.
		for (int spin = 0; spin < 100 && Active("uiPanelCasino") != null; spin++)
		{
			int before = PlayerPrefs.GetInt("coins");
			Play("click uiPanelCasino OnInsertCoin");
			Assert.Equal(before - 1, PlayerPrefs.GetInt("coins"));
			Assert.Equal(30, Active("uiGridWheel1").GetComponent<UIGrid>().GetChildList().Count);
			Play("click uiPanelCasino OnLastWheelTweenPositionCompleted");
			// A coin win nets +4: from 100, the insert leaves 99 and the payout of five gives 104.
			if (PlayerPrefs.GetInt("coins") == before + 4) return;
			if (PlayerPrefs.HasKey("MAXI_unlocked") || PlayerPrefs.HasKey("BEAST_unlocked"))
			{
				// A car win is kept and selected, and the casino closes back to the garage.
				Assert.Equal(PlayerPrefs.HasKey("MAXI_unlocked") ? "MAXI" : "BEAST", PlayerPrefs.GetString("SelectedCar"));
				Play("wait 2.6");
				Assert.NotNull(Active("uiPanelGarage"));
				return;
			}
		}
		Assert.Fail("no win in 100 spins");
	}
}
