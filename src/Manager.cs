/*
 * Runs the game scene's session state. It applies the shared mute flag on start, shows a
 * money-deduction notice for 4.5 seconds after a restart, and charges 10 per restart before
 * reloading scene 1. The static flags outlive scene loads, which is how Restart passes state to
 * the next Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Manager : MonoBehaviour {
    [SerializeField] private GameObject deductionText;
    [SerializeField] private Thief thiefScript;
    public GameObject[] trafficButtonsOn;
    [SerializeField] private Sprite soundOff;
    [SerializeField] private Sprite soundOn;
    [SerializeField] private AudioSource source;
    [HideInInspector] public static bool isWon;
    [HideInInspector] public static bool isRestarted;
    [HideInInspector] public static bool muteSound = false;
    private float time = 0f;

    private void Start() {
        if (!muteSound) {
            source.mute = false;
        } else {
            source.mute = true;
        }
        // isRestarted is set by Restart just before the reload and cleared here, so the notice
        // appears once per restart.
        if (isRestarted) {
            deductionText.GetComponent<Text>().text = "$10 HAVE BEEN DEDUCTED (BALANCE AMOUNT: " + PlayerPrefs.GetInt("Score").ToString() + ")";
            deductionText.SetActive(true);
            isRestarted = false;
        } else {
            deductionText.SetActive(false);
        }
    }

    private void Update() {
        if (deductionText.activeInHierarchy) {
            time += Time.deltaTime;
            // The timer starts at zero on each scene load, so the notice hides 4.5 seconds after
            // it is shown.
            if (time >= 4.5f) {
                deductionText.SetActive(false);
            }
        }
    }

    public void Restart() {
        // Without a saved score, the deduction applies to the in-memory money. Otherwise the saved
        // value replaces it first. For example, a saved 50 becomes 40 and is written back.
        if (!PlayerPrefs.HasKey("Score")) {
            MoneyManager.money -= 10;
        } else {
            MoneyManager.money = PlayerPrefs.GetInt("Score");
            MoneyManager.money -= 10;
        }
        PlayerPrefs.SetInt("Score", MoneyManager.money);

        thiefScript.Loading();
        isWon = false;
        isRestarted = true;
        SceneManager.LoadScene(1);
    }
}
