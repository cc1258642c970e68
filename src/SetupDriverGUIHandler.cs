/*
 * Edits the driver's country flag and name and saves both to PlayerPrefs. Start seeds CountryCode
 * the first time, lowercases it to match sprite names in the flag atlas, and finds its position in
 * the atlas sprite list. The prev and next buttons step through that list without wrapping, and
 * OnSave writes the chosen code and name.
 */
using UnityEngine;

public class SetupDriverGUIHandler : MonoBehaviour {
	
	
	public UILabel driverName;
	
	public UISprite uiSpriteFlag;
	public UILabel uiContryLabel;
	
	string country = string.Empty;
	
	int currentSelectedFlagIndex;
	BetterList<string> listFlags;
	
	
	// Use this for initialization
	void Start () {
		
		if(!PlayerPrefs.HasKey("CountryCode")){
			
			// Any code that is not exactly two characters falls back to SE.
			if(GameGlobals.originalCountryCode.Length != 2){
				PlayerPrefs.SetString("CountryCode","SE");
			}
			else{
				PlayerPrefs.SetString("CountryCode",GameGlobals.originalCountryCode);
			}
			
			PlayerPrefs.Save();
			
		}
		
		country = PlayerPrefs.GetString("CountryCode");
		
		country = country.ToLower();
		
		listFlags = uiSpriteFlag.atlas.GetListOfSprites();
		
		// IndexOf gives -1 when the code is not in the list; then next moves to the first flag and
		// previous does nothing.
		currentSelectedFlagIndex = listFlags.IndexOf(country);
		
		UpdateFlag();
		
		if(PlayerPrefs.HasKey("playerName")){
			driverName.text = PlayerPrefs.GetString("playerName");
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void UpdateFlag(){
		
		uiContryLabel.text = country;
		
		if(uiSpriteFlag.atlas.GetSprite(country) != null){
			uiSpriteFlag.spriteName = country;
		}
		else{
			// The label still shows the unmatched code while the image falls back to the se flag.
			uiSpriteFlag.spriteName = "se";
		}
		
		
	}
	
	public void OnNextFlag(){
		
		if((currentSelectedFlagIndex + 1) < listFlags.size){
			currentSelectedFlagIndex++;
			country = listFlags[currentSelectedFlagIndex];
			UpdateFlag();
		}
	}
	
	public void OnPrevFlag(){
		
		if((currentSelectedFlagIndex - 1) >= 0 && (listFlags.size) > (currentSelectedFlagIndex - 1)){
			currentSelectedFlagIndex--;
			country = listFlags[currentSelectedFlagIndex];
			UpdateFlag();
		}
	}

	public void OnSave(){
		
		PlayerPrefs.SetString("CountryCode",country);
		
		// The placeholder text, an empty name or a single space is replaced with a random name
		// before saving.
		if(driverName.text == "Drivers name" || driverName.text.Length == 0 || driverName.text == " "){
			driverName.text = Utils.CreateRandomName();
		}
		
		PlayerPrefs.SetString("playerName",driverName.text);
		PlayerPrefs.Save();
		
	}
}
