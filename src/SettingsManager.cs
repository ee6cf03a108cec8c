/*
 * Writes UI slider values to named exposed AudioMixer parameters, and switches from the settings
 * panel back to the pause menu.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettingsManager : MonoBehaviour
{
    public Slider masterVol; 
    public Slider musicVol; 
    public Slider sfxVol; 
    public AudioMixer audioMixer;
    
    public GameObject settingsPanel;
    public GameObject pauseMenu;
    
    public void ChangeMasterVolume()
    {
        // The slider value is written unchanged, so the slider's range is the parameter's range.
        audioMixer.SetFloat("MasterVol", masterVol.value);
    }
    
    public void ChangeMusicVolume()
    {
        audioMixer.SetFloat("MusicVol", musicVol.value);
    }
    
    public void ChangeSFXVolume()
    {
        audioMixer.SetFloat("SFXVol", sfxVol.value);
    }

    public void BackToPauseMenu()
    {
        settingsPanel.SetActive(false);
        pauseMenu.SetActive(true);
    }
}
