/*
 * Controls the main menu. It mirrors Manager.muteSound onto its audio source and the sound
 * button's icon, switches between the main buttons and the instructions panel, and either loads
 * game scene 1 or quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour {
    [SerializeField] private GameObject playButton;
    [SerializeField] private GameObject instructionsButton;
    [SerializeField] private GameObject exitButton;
    [SerializeField] private GameObject closeButton;
    [SerializeField] private GameObject mainInstructions;
    [SerializeField] private GameObject loadingScreen;
    [SerializeField] private GameObject soundButton;
    [SerializeField] private Sprite soundOff;
    [SerializeField] private Sprite soundOn;
    [SerializeField] private AudioSource source;

    private void Start() {
        // The mute choice is read from the static flag, so a choice made here carries into the
        // game scene, where Manager.Start applies it to that scene's source.
        if (!Manager.muteSound) {
            source.mute = false;
            soundButton.GetComponent<Image>().sprite = soundOn;
        } else {
            source.mute = true;
            soundButton.GetComponent<Image>().sprite = soundOff;
        }
        mainInstructions.gameObject.SetActive(false);
    }

    public void SoundMute() {
        // The toggle is driven by the source's current mute state. The sprite, the source and the
        // shared flag are all updated together so they stay in step.
        if (source.mute == true) {
            soundButton.GetComponent<Image>().sprite = soundOn;
            source.mute = false;
            Manager.muteSound = false;
        } else {
            soundButton.GetComponent<Image>().sprite = soundOff;
            source.mute = true;
            Manager.muteSound = true;
        }
    }

    public void StartGame() {
        // The loading screen is activated before the synchronous scene load, so it is what shows
        // while scene 1 loads.
        loadingScreen.gameObject.SetActive(true);
        SceneManager.LoadScene(1);
    }

    public void Instructions() {
        // Instructions and Close are mirror images: each shows exactly the objects the other
        // hides.
        playButton.gameObject.SetActive(false);
        instructionsButton.gameObject.SetActive(false);
        exitButton.gameObject.SetActive(false);
        mainInstructions.gameObject.SetActive(true);
        closeButton.gameObject.SetActive(true);
    }

    public void Quit() {
        // Application.Quit has no effect when running inside the Unity editor.
        Application.Quit();
    }

    public void Close() {
        playButton.gameObject.SetActive(true);
        instructionsButton.gameObject.SetActive(true);
        exitButton.gameObject.SetActive(true);
        mainInstructions.gameObject.SetActive(false);
        closeButton.gameObject.SetActive(false);
    }
}
