/*
 * Runs a settings panel: on each enable it shows the build version, loads the Sound volumes into
 * two sliders and, in debug mode, shows a reset button. Slider handlers write the volumes back to
 * Sound.
 */
using UnityEngine;
using UnityEngine.UI;
using static GhostBuster.Model;

public class SettingsScript : MonoBehaviour {
	public Text VersionText;
	public Slider SFXSlider;
	public Slider MusicSlider;
    public GameObject ResetButton;

	void OnEnable(){
        VersionText.text = GhostBuster.Model.BuildVersion;
        UpdateSoundControls();
        if(GhostBuster.Model.DebugMode){
            ResetButton.SetActive(true);
        }
	}

	public void CloseHandler(){
		GenericOverlay.Hide ();
	}

	public void UpdateSoundControls(){
		// Sliders use a scale 100 times larger than the volume, so a volume of 0.5 shows as 50.
		// The handlers multiply by .01 to convert back.
		SFXSlider.value = Sound.SFXVolume * 100;
		MusicSlider.value = Sound.MusicVolume * 100;
	}

	public void MusicSliderController(){
		Sound.ToggleAllMusicSound (MusicSlider.value * .01f);
	}

	public void SFXSliderController(){
		Sound.ToggleAllSFX (SFXSlider.value * .01f);
	}

    public void Reset(){
        GhostBuster.Model.Clear();
    }
}
