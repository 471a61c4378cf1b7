/*
 * Moves the camera from touch input. Two fingers pinch to raise or lower it between its starting
 * height and the height of a referenced transform. One finger pans it along x or z, whichever axis
 * the drag mostly follows, within fixed bounds.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour {
    [SerializeField] private Transform minTransform;
    private float heightMin;
    private float heightMax;
    private float zoomSpeed = 2f;

    private void Start() {
        // The bounds are read once at start: the camera's own height is the lower limit and the
        // referenced transform's height is the upper limit.
        heightMin = transform.position.y;
        heightMax = minTransform.position.y;
    }

    void Update() {
        if (Input.touchCount == 2) {
            Touch touchOne = Input.GetTouch(0);
            Touch touchTwo = Input.GetTouch(1);
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
            Vector2 touchTwoPrevPos = touchTwo.position - touchTwo.deltaPosition;
            float prevTouchDelta = (touchOnePrevPos - touchTwoPrevPos).magnitude;
            float touchDelta = (touchOne.position - touchTwo.position).magnitude;
            // A positive value means the fingers moved together. For example, with fingers 200 px
            // apart last frame and 180 px now, the value is 20, so the height rises by 40
            // (zoomSpeed 2).
            float deltaMagnitudeDiff = prevTouchDelta - touchDelta;
            float height = transform.position.y;
            height += deltaMagnitudeDiff * zoomSpeed;
            height = Mathf.Clamp(height, heightMin, heightMax);
            transform.position = new Vector3(transform.position.x, height, transform.position.z);
        } else if (Input.touchCount == 1) {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Moved) {
                // The larger delta component picks the axis, so each frame moves along only one
                // axis.
                if (Mathf.Abs(touch.deltaPosition.x) > Mathf.Abs(touch.deltaPosition.y)) {
                    float position = transform.position.x;
                    // The drag is subtracted at 5 units per pixel, so the view follows the finger.
                    // A 10 px drag to the right moves x by -50 before clamping to [-633, 0].
                    position -= touch.deltaPosition.x * 5f;
                    position = Mathf.Clamp(position, -633f, 0f);
                    transform.position = new Vector3(position, transform.position.y, transform.position.z);
                } else {
                    float position = transform.position.z;
                    position -= touch.deltaPosition.y * 5f;
                    position = Mathf.Clamp(position, 0f, 440f);
                    transform.position = new Vector3(transform.position.x, transform.position.y, position);
                }
            }
        }
    }
}
