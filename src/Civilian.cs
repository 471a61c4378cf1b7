/*
 * Drives a NavMesh agent that spawns at a random waypoint and wanders by choosing a random
 * neighbour of its current waypoint each time it arrives. It stops at traffic triggers whose
 * linked button reports stopped. Collisions with a "Finish"-tagged object move speed between that
 * object's agent and the police agent.
 */
using UnityEngine;

public class Civilian : MonoBehaviour {
    [SerializeField] private Transform targetTraffic;
    [SerializeField] private Transform[] points;
    [SerializeField] private GameObject police;
    public int destPoint = 0;
    private NavMeshAgent agent;

    private void Awake() {
        // Random.Range with ints excludes the upper bound, so any index into points can be chosen.
        destPoint = Random.Range(0, points.Length);
        transform.position = points[destPoint].position;
    }

    void Start() {
        agent = GetComponent<NavMeshAgent>();
        // The agent is enabled only here, after Awake has already placed the transform at the
        // spawn waypoint.
        agent.enabled = true;
    }

    void Update() {
        // targetTraffic is never cleared, so each frame the agent keeps checking the last light it
        // entered and resumes once that light's button is no longer stopped.
        if (targetTraffic != null && agent.remainingDistance > 0f) {
            if (!targetTraffic.GetComponent<TrafficCollide>().trafficButton.GetComponent<TrafficButton>().isStopped) {
                agent.Resume();
            }
        }
        // Checking pathPending keeps a new point from being chosen while a path is still being
        // computed.
        if (!agent.pathPending && agent.remainingDistance < 0.5f) {
            GoToNextPoint();
        }
    }

    void GoToNextPoint() {
        if (points.Length == 0) {
            return;
        }
        int random = Random.Range(0, points[destPoint].GetComponent<WayPoint>().choicesForChangeDirection.Length);
        agent.destination = points[destPoint].GetComponent<WayPoint>().choicesForChangeDirection[random].position;
        // Finds the index of the chosen target in points by exact position match. If nothing
        // matches, destPoint keeps its old value.
        for (int i = 0; i < points.Length; i++) {
            if (points[destPoint].GetComponent<WayPoint>().choicesForChangeDirection[random].position == points[i].position) {
                destPoint = i;
                break;
            }
        }
        if (destPoint >= points.Length) {
            destPoint = 0;
        }
    }

    private void OnTriggerEnter(Collider other) {
        if (other.transform.tag == "Traffic") {
            targetTraffic = other.transform;
            if (targetTraffic.GetComponent<TrafficCollide>().trafficButton.GetComponent<TrafficButton>().isStopped) {
                agent.Stop();
            } else {
                agent.Resume();
            }
        }
    }

    /// <summary>
    /// While touching the Finish object, that object stops and the police agent moves at 45. On
    /// exit, the object gets its Thief speed back and the police stop.
    /// </summary>
    private void OnCollisionEnter(Collision other) {
        if (other.transform.tag == "Finish") {
            other.transform.GetComponent<NavMeshAgent>().speed = 0f;
            police.transform.GetComponent<NavMeshAgent>().speed = 45f;
        }
    }

    private void OnCollisionExit(Collision other) {
        if (other.transform.tag == "Finish") {
            other.transform.GetComponent<NavMeshAgent>().speed = other.transform.GetComponent<Thief>().speed;
            police.transform.GetComponent<NavMeshAgent>().speed = 0f;
        }
    }
}
