/*
 * Keeps a speed value and activates its loading screen on Loading.
 */
using UnityEngine;

public class Thief : MonoBehaviour {
    [SerializeField] private GameObject loadingScreen;
    public float speed;

    public void Loading() {
        loadingScreen.gameObject.SetActive(true);
    }
}
