/*
 * Drives the player of a 3D platform game as a state machine stepped in FixedUpdate, with one
 * handler per state looked up in fsm. Each handler reads input from the Platform3DController
 * passed to Init, swaps the visible aspect object when the state is entered, and picks the next
 * state through ChangeState. Every physics step first refreshes wall contact, ground snapping and
 * the slow timer, then runs the current handler, so Init must be called before the first step.
 * Slower zones change the external state through SetSlow and ReleaseSlow, and Stop freezes the
 * player on the win aspect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Platform3DPlayerController : MonoBehaviour {

    private enum PlayerStates
    {

        Jump, Fall, RunRight, RunLeft, GoInto, GoOut, Idle, Stoped
    }

    public enum PlayerCollitionStates
    {

        CollitionLeft, CollitionRight, BothCollitions, NoCollitions
    }

    public enum PlayerExternalState
    {
        Free, Slow, JusReleased
    }

    private PlayerCollitionStates collitionState = PlayerCollitionStates.NoCollitions;

    private PlayerStates currentState = PlayerStates.Stoped;

    /// <summary>
    /// Slow while inside a slower zone, JusReleased for slowTime seconds after leaving it; any
    /// value but Free scales vertical movement by the controller's slow factor.
    /// </summary>
    public PlayerExternalState externalState { get; private set; }

    /// <summary>
    /// Anchor that GetKey moves picked-up keys to and parents them under.
    /// </summary>
    public GameObject FenlevelCatchPoint;
    /// <summary>
    /// Origin of the two side rays cast in CheckWallCollition.
    /// </summary>
    public GameObject touchWallPosition;
    private float timeSlowed;


    public GameObject RuningLeftAspect;
    public GameObject RuningRightAspect;
    public GameObject RuningIntoAspect;
    public GameObject RuningOutAspect;
    public GameObject IdleAspect;
    public GameObject SlowAspect;
    public GameObject Shadow;
    public GameObject WinAspect;
    private GameObject currentAspect;
    /// <summary>
    /// True only in the first physics step after currentState changed, so handlers run their entry
    /// actions once.
    /// </summary>
    private bool onEnter;
    private bool touchingGround;
    private Platform3DController gameController;

    public float rayLenght = .3f;
    public float sideRayLenght = .3f;
    public float jumpvelocity = 50;
    public float upDownSpeed = 1;
    public float slowTime = 3f;

    private PlayerStates oldState = PlayerStates.Stoped;

    private Dictionary<PlayerStates, Action> fsm = new Dictionary<PlayerStates, Action>();

    public void Init(Platform3DController gameController) {
        // The guard lets Init run again on a restart, since Dictionary.Add throws on a key already
        // present.
        if (!fsm.ContainsKey(PlayerStates.Fall)) {
            fsm.Add(PlayerStates.Jump, Jump);
            fsm.Add(PlayerStates.Fall, Fall);
            fsm.Add(PlayerStates.RunRight, RunRight);
            fsm.Add(PlayerStates.RunLeft, RunLeft);
            fsm.Add(PlayerStates.GoOut, GoOut);
            fsm.Add(PlayerStates.GoInto, GoInto);
            fsm.Add(PlayerStates.Idle, Idle);
            fsm.Add(PlayerStates.Stoped, Stoped);
        }
        // The aspect shown before (running, won) and the slow overlay go; the idle aspect shows.
        if (currentAspect) currentAspect.SetActive(false);
        currentAspect = IdleAspect;
        currentAspect.SetActive(true);
        externalState = PlayerExternalState.Free;
        SlowAspect.SetActive(false);
        ChangeState(PlayerStates.Idle);
        this.gameController = gameController;
    }

	void Update () {
        UpdateShadow();
    }

    void FixedUpdate() {
        // Compared before the handler runs, so a ChangeState made inside a handler shows as
        // onEnter in the next step.
        onEnter = currentState != oldState;
        oldState = currentState;
        // These three run even while Stoped, as they come before the early return below.
        CheckWallCollition();
        KeepFloating();
        UpdateExternalState();
        if (currentState == PlayerStates.Stoped) {
            return;
        }
        // state machine execution
        fsm[currentState].Invoke();
    }

    /// <summary>
    /// Snaps the player to rayLenght above the ground the down ray hits and cancels vertical speed,
    /// except during Jump so the jump impulse is not undone; with a hit at y 2 and rayLenght 0.3
    /// the player is set to y 2.3.
    /// </summary>
    private void KeepFloating() {
        RaycastHit hit;
        Ray ray = new Ray(transform.position, transform.TransformDirection(Vector3.down));
        if (Physics.Raycast(ray, out hit, rayLenght)) {
            if (currentState != PlayerStates.Jump) {
                transform.position = new Vector3(transform.position.x, hit.point.y + rayLenght, transform.position.z);
                Vector3 velocity = GetComponent<Rigidbody>().velocity;
                velocity.y = 0f;
                GetComponent<Rigidbody>().velocity = velocity;
            }
            touchingGround = true;
        } else {
            touchingGround = false;
        }
    }
    /// <summary>
    /// The left ray is tested first, so when both sides hit the result is CollitionLeft.
    /// </summary>
    void CheckWallCollition() {
        RaycastHit hit;
        Ray RightRay = new Ray(touchWallPosition.transform.position, transform.TransformDirection(Vector3.right));
        Ray leftRay = new Ray(touchWallPosition.transform.position, transform.TransformDirection(Vector3.left));
        if (Physics.Raycast(leftRay, out hit,sideRayLenght)) {
            collitionState = PlayerCollitionStates.CollitionLeft;
        } else if (Physics.Raycast(RightRay, out hit,sideRayLenght)) {
            collitionState = PlayerCollitionStates.CollitionRight;
        } else {
            collitionState = PlayerCollitionStates.NoCollitions;
        }
    }
    /// <summary>
    /// Puts Shadow half of rayLenght above the ground straight below, e.g. y 2.15 for a hit at y 2
    /// and rayLenght 0.3; with no hit the shadow stays where it was.
    /// </summary>
    void UpdateShadow() {
        RaycastHit hit;
        Ray ray = new Ray(transform.position, transform.TransformDirection(Vector3.down));
        if (Physics.Raycast(ray, out hit, 100000) && Shadow != null) {
            Shadow.transform.position = new Vector3(transform.position.x, hit.point.y + rayLenght * .5f, transform.position.z);
        }
    }
    public PlayerCollitionStates IsTouchingWall() {
        return collitionState;
    }
    public void Jump() {
        if (onEnter) {
            // VelocityChange adds jumpvelocity to vertical speed at once, whatever the mass.
            GetComponent<Rigidbody>().AddForce(new Vector3(0, jumpvelocity, 0), ForceMode.VelocityChange);
            GetComponent<AudioSource>().Play();
        }
        // Letting go of rightPressed cuts the jump short.
        if (!gameController.rightPressed) {
            ChangeState(PlayerStates.Fall);
        }
        // Jump also ends at the apex, once upward speed drops below 0.1; the impulse shows in the
        // velocity only after the step it is added in, so that step is not checked.
        if (!onEnter && GetComponent<Rigidbody>().velocity.y < 0.1) {
            ChangeState(PlayerStates.Fall);
        }
    }

    public void Fall() {
        if (!gameController.rightPressed) {
            // While rightPressed is not held, an extra downward pull of 1 per second squared is
            // added each step.
            GetComponent<Rigidbody>().AddForce(new Vector3(0, -1, 0), ForceMode.Acceleration);
        }
        if (touchingGround) {
            ChangeState(PlayerStates.Idle);
        }
    }

    public void RunRight() {
        if (onEnter) {
            currentAspect.SetActive(false);
            currentAspect = RuningRightAspect;
            currentAspect.SetActive(true);
            currentAspect.GetComponentInChildren<Animator>().Play(0);
        }
        // Only x and z speed are cleared; sideways travel comes from Platform3DTerrainController
        // turning the terrain, not from moving the player.
        StopMovement();
        if (!gameController.CheckMovingRight(0.6f)) {
            ChangeState(PlayerStates.Idle);
        }
        // A jump request checked after the Idle check wins, because the last ChangeState in a step
        // decides.
        if (gameController.rightPressed) {
            ChangeState(PlayerStates.Jump);
        }
    }

    public void RunLeft() {
        if (onEnter) {
            currentAspect.SetActive(false);
            currentAspect = RuningLeftAspect;
            currentAspect.SetActive(true);
        }
        StopMovement();
        if (!gameController.CheckMovingLeft(-0.6f)) {
            ChangeState(PlayerStates.Idle);
        }
        if (gameController.rightPressed) {
            ChangeState(PlayerStates.Jump);
        }
    }

    public void GoInto() {
        if (onEnter) {
            currentAspect.SetActive(false);
            currentAspect = RuningIntoAspect;
            currentAspect.SetActive(true);
        }
        UpdateVerticalMovement();
        if (!gameController.CheckMovingUp(0.6f)) {
            ChangeState(PlayerStates.Idle);
        }
    }

    public void GoOut() {
        if (onEnter) {
            currentAspect.SetActive(false);
            currentAspect = RuningOutAspect;
            currentAspect.SetActive(true);
        }
        UpdateVerticalMovement();
        if (!gameController.CheckMovingDown(-0.6f)) {
            ChangeState(PlayerStates.Idle);
        }
    }

    public void Idle() {
        if (onEnter) {
            currentAspect.SetActive(false);
            currentAspect = IdleAspect;
            currentAspect.SetActive(true);
        }
        StopMovement();
        if (gameController.rightPressed) {
            ChangeState(PlayerStates.Jump);
        }
        // Directions are tried in the order left, right, up, down and only the first match is
        // taken; as any of them runs after the jump check, it replaces a Jump chosen just above.
        if (gameController.CheckMovingLeft(-0.6f)) {
            ChangeState(PlayerStates.RunLeft);
        } else
           if (gameController.CheckMovingRight(0.6f)) {
            ChangeState(PlayerStates.RunRight);
        } else
          if (gameController.CheckMovingUp(0.6f)) {
            ChangeState(PlayerStates.GoInto);
        } else
           if (gameController.CheckMovingDown(-0.6f)) {
            ChangeState(PlayerStates.GoOut);
        }
    }

    /// <summary>
    /// FixedUpdate returns early for Stoped and never invokes this, so Stop calls it directly to
    /// show the win aspect and halt x and z motion.
    /// </summary>
    public void Stoped() {        
        currentAspect.SetActive(false);
        currentAspect = WinAspect;
        currentAspect.SetActive(true);
        StopMovement();
    }

    private void ChangeState(PlayerStates newState) {
        Debug.Log("Change State: " + newState);
        currentState = newState;
    }

    private void UpdateVerticalMovement() {
        Rigidbody rb = GetComponent<Rigidbody>();
        // The slow factor applies in JusReleased as well as in Slow.
        var slow = externalState != PlayerExternalState.Free ? gameController.GetSlowFactor() : 1;
        // The y velocity is kept as it is. The clamp below then caps total speed at upDownSpeed.
        rb.AddForce(new Vector3(0, 0, gameController.verticalMovement * upDownSpeed * slow), ForceMode.VelocityChange);
        // Example: z speed 3 with upDownSpeed 1 becomes 1 after normalizing and scaling.
        if (rb.velocity.magnitude > upDownSpeed) {
            rb.velocity = rb.velocity.normalized;
            rb.velocity *= upDownSpeed;
        }
    }

    private void StopMovement() {
        GetComponent<Rigidbody>().velocity = new Vector3(0, GetComponent<Rigidbody>().velocity.y, 0);
    }

    /// <summary>
    /// Time.deltaTime is the fixed step here, as this runs from FixedUpdate; with a step of 0.02
    /// and slowTime 3 the release takes 150 steps. Free and Slow reset the timer, so entering
    /// another slower zone restarts the countdown.
    /// </summary>
    void UpdateExternalState() {
        if (externalState == PlayerExternalState.JusReleased) {
            timeSlowed += Time.deltaTime;
            if (timeSlowed >= slowTime) {
                externalState = PlayerExternalState.Free;
                SlowAspect.SetActive(false);
            }
        } else {
            timeSlowed = 0;
        }
    }

    public void SetSlow() {
        externalState = PlayerExternalState.Slow;
        SlowAspect.SetActive(true);
    }

    public void ReleaseSlow() {
        externalState = PlayerExternalState.JusReleased;
    }

    public void GetKey(GameObject newKey) {
        // Parenting makes the key follow the catch point, and with it the player.
        newKey.transform.position = FenlevelCatchPoint.transform.position;
        newKey.transform.SetParent(FenlevelCatchPoint.transform);
    }

    public void ReleaseKey(GameObject oldKey) {
        oldKey.SetActive(false);
        // Destroy takes effect at the end of the frame, so deactivating first hides the key at
        // once.
        Destroy(oldKey);
    }

    public void Stop() {
        ChangeState(PlayerStates.Stoped);
        Stoped();
    }
}
