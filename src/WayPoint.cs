/*
 * Lists the transforms a roaming agent may pick next from this waypoint.
 */
using UnityEngine;

public class WayPoint : MonoBehaviour {
    public Transform[] choicesForChangeDirection;
}
