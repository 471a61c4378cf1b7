/*
 * Counts elapsed time and loads build scene 3 once one second has passed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExitManager : MonoBehaviour {
    private float time = 0f;

    private void Update() {
        time += Time.deltaTime;
        if (time >= 1f) {
            SceneManager.LoadScene(3);
        }
    }
}
