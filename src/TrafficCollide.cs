/*
 * Links a traffic zone to the traffic light object holding its flag.
 */
using UnityEngine;

public class TrafficCollide : MonoBehaviour {
    public GameObject trafficButton;
}
