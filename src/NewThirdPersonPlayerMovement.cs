/*
 * Moves a tap-to-walk character through a small state machine. A left click whose ray hits a
 * collider sets a level destination and the Walking state, FixedUpdate steps toward it, and
 * OnWalking switches to Idle once within positionMargin. Hitting a "good" object while
 * empty-handed attaches it at headPosition and plays a three-second Catching state. Hitting a
 * "Target" while carrying asks the current game's controller whether the pair matches and, if so,
 * hands the object over. Win and Lose play a final animation and end input for good.
 */
using SolsaVo;
using System.Collections;
using UnityEngine;

public class NewThirdPersonPlayerMovement : MonoBehaviour
{
    private enum FenlevelStates
    {
        Idle,
        Walking,
        Catching,
        Lose,
        Win
    }

    public float SpeedMovement = 2;
    public Transform headPosition;

    public float positionMargin = 0.1f;

    RaycastHit hit;
    Vector3 hitAux;
    GameObject CatchedGamoObject;

    FenlevelGameController fenlevelGameController;

    Vector3 targetPosition;

    /// <summary>
    /// True for the one Update after a state change, so each handler runs its entry action, such as
    /// starting an animation, just once.
    /// </summary>
    bool onEnter;

    bool finished;

    #region States

    /// <summary>
    /// currentState is what the handlers run. NewState is the requested state, applied at the end
    /// of Update.
    /// </summary>
    FenlevelStates currentState;
    FenlevelStates NewState;

    #endregion

    #region Unity Units

    void Start()
    {
        fenlevelGameController = GetComponentInChildren<FenlevelGameController>();
    }

    void FixedUpdate()
    {
        // Movement runs in FixedUpdate but scales by Time.deltaTime, which Unity returns as the
        // fixed step here, so speed is SpeedMovement units per second. It heads for the walk's
        // target, which a later tap on empty space leaves as it is.
        if (currentState == FenlevelStates.Walking)
        {
            transform.LookAt(targetPosition);
            Vector3 dir = (targetPosition - transform.position).normalized;
            transform.position += dir * SpeedMovement * Time.deltaTime;
        }
    }

    void Update()
    {
        if (finished)
            return;

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        Debug.DrawRay(ray.origin, ray.direction * 100000, Color.green);

        if (Input.GetMouseButtonDown(0))
        {
            Physics.Raycast(ray, out hit);

            hitAux = new Vector3(hit.point.x, transform.position.y, hit.point.z);

            // A tap at exactly the current target does nothing.
            if (hitAux != targetPosition)
            {
                // When the ray hits nothing, hit is empty, so the collider check stops a tap on
                // empty space from starting a walk.
                if (hit.collider)
                {
                    targetPosition = hitAux;
                    ChangeCurrentState(FenlevelStates.Walking);
                }
            }
        }

        switch (currentState)
        {
            case FenlevelStates.Catching:
                OnCatching();
                break;
            case FenlevelStates.Idle:
                OnIdle();
                break;
            case FenlevelStates.Walking:
                OnWalking();
                break;
            case FenlevelStates.Win:
                OnWin();
                break;
            case FenlevelStates.Lose:
                OnLose();
                break;
        }

        // A request made during this frame takes effect here. For example, when OnWalking asks for
        // Idle, the next frame runs OnIdle with onEnter true.
        onEnter = currentState == NewState ? false : true;
        currentState = NewState;
    }

    void OnCollisionEnter(Collision collision)
    {
        //Catch Obj
        if (collision.collider.tag == "good" && CatchedGamoObject == null)
        {
            CatchedGamoObject = collision.gameObject;
            if (CatchedGamoObject)
            {
                CatchedGamoObject.transform.SetParent(headPosition.transform);
                CatchedGamoObject.transform.localPosition = Vector3.zero;
            }

            ChangeCurrentState(FenlevelStates.Catching);
        }

        //Check if CatchedObject is a target obj
        if (collision.collider.tag == "Target" && CatchedGamoObject != null)
        {
            NewThirdPersonController currentController = GamesManager.Instance.GetCurrentGame<NewThirdPersonGame>().gameController;

            // If the controller rejects the pair, the object stays carried.
            if (currentController.CheckObjectToTarget(CatchedGamoObject, collision.gameObject))
            {
                currentController.ReleaseObj(CatchedGamoObject);
                CatchedGamoObject = null;
            }
        }
    }

    #endregion

    #region Catch

    void OnCatching()
    {
        if (onEnter)
        {
            StartCoroutine(fenlevelGameController.StartAnimation(FenlevelGameController.FenlevelGameControllerAnimations.spin, false));
            StartCoroutine(CatchingCorroutine());
        }
    }

    /// <summary>
    /// Returns to Idle after 3 seconds only if still Catching, so a walk started in the meantime
    /// isn't cut off.
    /// </summary>
    IEnumerator CatchingCorroutine()
    {
        yield return new WaitForSeconds(3);
        if (currentState == FenlevelStates.Catching)
        {
            ChangeCurrentState(FenlevelStates.Idle);
        }

    }

    void OnIdle()
    {
        if (onEnter)
        {
            StartCoroutine(fenlevelGameController.StartAnimation(FenlevelGameController.FenlevelGameControllerAnimations.happy_idle, true));
        }
    }

    void OnWalking()
    {
        if (onEnter)
        {
            StartCoroutine(fenlevelGameController.StartAnimation(FenlevelGameController.FenlevelGameControllerAnimations.walking, true));
        }

        float dis = Vector3.Distance(targetPosition, transform.position);

        if (dis <= positionMargin)
        {
            ChangeCurrentState(FenlevelStates.Idle);
        }
    }

    void OnWin()
    {
        if (onEnter)
        {
            StartCoroutine(fenlevelGameController.StartAnimation(FenlevelGameController.FenlevelGameControllerAnimations.hip_hop_dancing, true));
            // Once finished is set, Update returns early and the state can no longer change.
            finished = true;
        }
    }

    void OnLose()
    {
        if (onEnter)
        {
            StartCoroutine(fenlevelGameController.StartAnimation(FenlevelGameController.FenlevelGameControllerAnimations.sit_sad, true));
            finished = true;
        }
    }

    void ChangeCurrentState(FenlevelStates newState)
    {
        NewState = newState;
    }

    public void Win()
    {
        ChangeCurrentState(FenlevelStates.Win);
    }

    public void Lose()
    {
        ChangeCurrentState(FenlevelStates.Lose);
    }

    #endregion


}
