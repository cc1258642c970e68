/*
 * Plays the child AudioSources one after another as a looping playlist, starting from a random
 * index. It plays only on the main menu or while a race is in progress, and only if the saved
 * musicEnabled setting is 1.
 */
using UnityEngine;

public class MusicHandler : MonoBehaviour 
{
	private AudioSource[] audioSources;
	
	public bool isMusicEnabled = true;

	private int index = 0;

	
	void Start () 
	{
		this.audioSources = gameObject.GetComponentsInChildren<AudioSource>();

		this.index = Random.Range(0, this.audioSources.Length);

		if(PlayerPrefs.GetInt("musicEnabled") == 1)
		{
			this.isMusicEnabled = true;
		}
		else
		{
			this.isMusicEnabled = false;
		}

		Utils.DebugLog("isMusicEnabled=" + this.isMusicEnabled.ToString());
	}
	
	
	void Update () 
	{
		// Random start on MainMenu
		if(Application.loadedLevelName == "MainMenu")
		{
			if (this.audioSources[this.index].isPlaying == false && isMusicEnabled) 
			{
				// The index advances before playing and wraps around, so with three sources index
				// 2 goes to 0. The random start index is therefore passed over, and playback
				// begins at the next source.
				this.index++;
				if(this.index > this.audioSources.Length - 1)
				{
					this.index = 0;
				}

				this.audioSources[this.index].Play();	
			}
		}

		// Never random start during game play
		if(this.audioSources[this.index].isPlaying == false && GameGlobals.levelState == GameGlobals.LevelState.ingame && isMusicEnabled) 
		{
			this.index++;
			if(this.index > this.audioSources.Length - 1)
			{
				this.index = 0;
			}

			this.audioSources[this.index].Play();	
		}
	}

	public void StopAllMusic()
	{
		for (int i = 0; i < this.audioSources.Length; i++) 
		{
			this.audioSources[i].Stop();
		}
	}
}
