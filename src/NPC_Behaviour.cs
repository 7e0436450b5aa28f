/*
 * Moves a 2D character around a looping list of waypoints, turning it toward its current target
 * and pausing at each one. It switches to a search state when outside code reports that the player
 * is in view. Update acts on the current state each frame, then turns the body toward lookAt. A
 * detection value rises while the player is seen and falls otherwise. Reaching amountToCatchPlayer
 * ends the game through GameManager, and falling to zero sends the character back to walking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NPC_Behaviour : MonoBehaviour {

    private enum State {
        WALKING,
        WAITING,
        LOOKING_FOR_PLAYER
    }

    public List<Transform> waypoints =  new List<Transform>();

    [SerializeField] private float speed = 10f;
    [SerializeField] private float rotationSpeed = 0.01f;
    [SerializeField] private float waitingTime = 3f;
    private int currentWaypoint;
    private Vector3 direction;
    private float waitTimer;
    private bool isWaiting;
    private bool playerIsInSight;
    /// <summary>
    /// Alert level, clamped at 0 from below. IncreaseDetectionThreshold and LookingForPlayer raise
    /// it, and UpdatePlayerDetection lowers it.
    /// </summary>
    private float playerDetectionThreshold;
    [SerializeField] private float amountToCatchPlayer = 5f;
    [SerializeField] private float playerVisibilityIncreaseRate = 0.2f;
    [SerializeField] private float playerVisibilityDecreaseRate = 0.1f;
    [SerializeField] private GameObject player;

    private Animator animator;

    private Transform lookAt;
    private State currentState = State.WALKING;

    private Coroutine rotationCoroutine;


    private void Start() {
        // Spawns on waypoint 0 and targets waypoint 1, so the list needs at least two entries
        // before the first PatrolMode call indexes it.
        transform.position = waypoints[currentWaypoint].position;
        animator = GetComponent<Animator>();
        currentWaypoint++;
    }

    private void Update() {
        switch (currentState) {
            case State.WALKING:
                PatrolMode();
                break;
            case State.WAITING:
                // Each StartCoroutine runs Wait up to its yield at once, so every frame spent here
                // adds one frame's time to waitTimer.
                StartCoroutine(Wait());
                break;
            case State.LOOKING_FOR_PLAYER:
                LookingForPlayer();
                break;
        }

        DrawRay();
        UpdatePlayerDetection();
        Debug.Log("Current State: " + currentState.ToString());
        LookAt();
    }


    private void LookAt() {
        direction = lookAt.position - transform.position;
        direction.Normalize();

        // Atan2 gives the angle from +x, and subtracting 90 makes local up point along direction;
        // for example, direction (1,0) gives -90 degrees.
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90;

        Quaternion rotation = Quaternion.Euler(new Vector3(0, 0, angle));

        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, rotationSpeed * Time.deltaTime);
    }

    private void PatrolMode() {
        lookAt = waypoints[currentWaypoint];
        if(isWaiting == false) {
            Move();
        } else {
            StartCoroutine(Wait());
        }
        // Being within 0.1 units counts as arrival, and the frames spent in WAITING then count
        // toward waitingTime.
        if(Vector3.Distance(waypoints[currentWaypoint].position, transform.position) < 0.1f) {
            isWaiting = true;
            animator.SetBool("isWalking", false);
            currentState = State.WAITING;
            return;
        }

        animator.SetBool("isWalking", true);
        isWaiting = false;
    }

    private void LookingForPlayer() {
        if(player != null) {
            if(playerDetectionThreshold > 0) {
                // While the player is in sight the alert keeps rising every frame. At 0.2 per
                // second it goes from near zero to 5 in about 25 seconds.
                if(playerIsInSight) playerDetectionThreshold += playerVisibilityIncreaseRate * Time.deltaTime;
                if(playerDetectionThreshold >= amountToCatchPlayer) {
                    Debug.Log("Game Over");
                    GameManager.instance.GameOver();
                }
            } else {
                playerDetectionThreshold = 0;
                currentState = State.WALKING;
            }
        } else {
            Debug.LogError("Player not found");
        }

    }

    /// <summary>
    /// Sets the sighting flag and raises the alert by one frame's worth. Entering the search state
    /// from walking or waiting also stops any stored rotation coroutine.
    /// </summary>
    public void IncreaseDetectionThreshold() {
        playerIsInSight = true;
        if(playerDetectionThreshold > amountToCatchPlayer) return;

        playerDetectionThreshold += playerVisibilityIncreaseRate * Time.deltaTime;
        if (currentState != State.LOOKING_FOR_PLAYER) {
            currentState = State.LOOKING_FOR_PLAYER;
            Debug.Log("Player is seen");
            if (rotationCoroutine != null) {
                StopCoroutine(rotationCoroutine);
            }
        }
    }
    public void DecreaseDetectionThreshold() {
        playerIsInSight = false;
    }

    private void UpdatePlayerDetection() {
        // Decay runs only while the player is out of sight. At 0.1 per second a full 5 drains in
        // 50 seconds, after which patrol resumes.
        if(playerIsInSight) return;
        if (playerDetectionThreshold > 0) {
            playerDetectionThreshold -= playerVisibilityDecreaseRate * Time.deltaTime;
            if(playerDetectionThreshold <= 0) {
                playerDetectionThreshold = 0;
                currentState = State.WALKING;
            }
        }
    }

    private IEnumerator Wait() {

        waitTimer += Time.deltaTime;

        if(waitTimer > waitingTime) {
            waitTimer = 0;
            currentWaypoint++;
            // Wraps to 0 so the route loops; with three waypoints the index goes 1, 2, 0, 1.
            if(currentWaypoint >= waypoints.Count) {
                currentWaypoint = 0;
            }
        currentState = State.WALKING;
        }
        yield return null;
    }


    private void Move() {
        // Uses the direction LookAt stored on the previous frame. It is normalized, so speed is in
        // units per second; a step stops at the waypoint rather than pass it.
        transform.position += direction * Mathf.Min(speed * Time.deltaTime, Vector3.Distance(lookAt.position, transform.position));
    }

    private void DrawRay() {
        Debug.DrawRay(transform.position, transform.up * 2, Color.blue);
    }

}
