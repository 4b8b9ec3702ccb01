/*
 * Drives a car by applying acceleration to a separate sphere Rigidbody and copying the sphere's
 * position onto the car each frame, while the car's yaw is rotated directly. FixedUpdate always
 * pushes forward at minimalDriveForce times booster and adds more for positive forward input.
 * Update steers from player input or, while SetSteering is in effect, in a fixed correction
 * direction. Boost raises booster, shrinks or sets the TrackForce rotation offset, and restarts a
 * stopwatch. Once that runs out, CheckBoostDuration restores booster to 1 and resets the offset.
 */
using System.Diagnostics;
using UnityEngine;
using UnityEngine.InputSystem;
using Debug = UnityEngine.Debug;

public class PlayerMovement : MonoBehaviour
{
    [SerializeField]
    private Rigidbody movementSphere;
    [SerializeField]
    private float driveForce = 10f;
    [SerializeField]
    private float minimalDriveForce = 10f;
    [SerializeField]
    private float rotationSpeed = 150f;
    [SerializeField]
    private float boostDuration = 2f;
    [SerializeField]
    private float maxBoost = 1.75f;
    [SerializeField]
    private float boostIncrementer = 0.25f;
    [SerializeField]
    private float boostRotationDivider = 2f;
    [SerializeField]
    private float boosterLast = 2f;
    [SerializeField]
    private float minRotationOffset = 1f;
    [SerializeField]
    private string trackTriggerTag = "TrackTrigger";

    private float booster = 1f;
    private Vector2 movementInput = new Vector2(0f, 0f);
    private Stopwatch wallBoostTimer;
    private bool wrongRotation;
    private float correctRotation;
    private AudioManager audioManager = AudioManager.GetInstance;

    public int PlayerIndex;

    private void Start() {
        wallBoostTimer = new Stopwatch();
        // Unparenting lets the sphere move by physics alone, and Update then makes the car follow
        // it.
        movementSphere.transform.parent = null;
    }

    //angeblich sollte man in FixedUpdate Inputs vermeiden, sorgt aber leider dafür das teil wackelt
    private void Update() {
        transform.position = movementSphere.transform.position;
        CorrectRotation();
        CheckBoostDuration();
    }

    private void FixedUpdate() {
        // The constant push scales with booster: with the defaults, 10 times 1.75 gives 17.5 at
        // full wall boost.
        movementSphere.AddForce(minimalDriveForce * transform.forward * booster, ForceMode.Acceleration);
        if (movementInput.y > 0) {
            movementSphere.AddForce(transform.forward * driveForce * movementInput.y, ForceMode.Acceleration);
        }
    }

    private void OnTriggerEnter(Collider other) {
        if (other.tag == trackTriggerTag) {
            gameObject.GetComponent<TrackForce>().SetCurrentTrigger(other.gameObject);
        }
    }

    private void CorrectRotation() {
        if (wrongRotation) {
            // correctRotation is either 1 or -1, so corrective turning runs at the full
            // rotationSpeed, 150 degrees per second by default, and ignores player input.
            float rotation = correctRotation * rotationSpeed * Time.deltaTime;
            transform.Rotate(0, rotation, 0);
        }
        else {
            float rotation = movementInput.x * rotationSpeed * Time.deltaTime;
            transform.Rotate(0, rotation, 0);
        }
    }

    private void CheckBoostDuration() {
        if (wallBoostTimer.IsRunning) {
            if(wallBoostTimer.Elapsed.TotalSeconds > boostDuration) {
                booster = 1f;
                wallBoostTimer.Stop();
                gameObject.GetComponent<TrackForce>().ResetRotationOffset();
            }
        }
    }

    public void SetSteering(bool left) {
        if (left) {
            correctRotation = 1;
        }
        else {
            correctRotation = -1;
        }
        wrongRotation = true;
    }

    public void ResetSteering() {
        wrongRotation = false;
    }

    public void SetInputVector(Vector2 direction) {
        movementInput = direction;
    }

    public void Boost(bool wall) {
        if (wall) {
            // Wall boosts stack in steps of boostIncrementer until they reach maxBoost, so with
            // the defaults booster goes 1, 1.25, 1.5, 1.75, and each step halves the rotation
            // offset.
            if (booster < maxBoost) {
                booster += boostIncrementer;
                gameObject.GetComponent<TrackForce>().RotationOffset /= boostRotationDivider;
            }
        }
        else {
            audioManager.Play("LastPlayerBoost", false);
            booster = boosterLast;
            gameObject.GetComponent<TrackForce>().RotationOffset = minRotationOffset;
        }
        // Every boost, even one already capped at maxBoost, restarts the full boostDuration
        // window.
        wallBoostTimer.Reset();
        wallBoostTimer.Start();
    }
}
