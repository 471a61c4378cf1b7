/*
 * Holds one public flag, isStopped, set on the traffic light object.
 */
using UnityEngine;

public class TrafficButton : MonoBehaviour {
    public bool isStopped;
}
