/*
 * Switches a pickable object between three looks (held, free and pointed) and sets its collider
 * and rigidbody to match; while held, it is snapped every frame to the point last given to
 * FollowPoint. ChangeState runs the look and physics switch only when the state really changes,
 * but it always records the new state. After SetReady(true), a free object whose speed drops below
 * 0.1 is made kinematic, which freezes it where it settled. A catcher drives all of this from
 * outside.
 */
using UnityEngine;

public class Builder3DCatchable : MonoBehaviour {

   public enum catchableState
    {
        holded, free, pointed
    }

    public GameObject holdedAspect;
    public GameObject freeAspect;
    public GameObject pointedAspect;
    public string objectCode = string.Empty;

    private catchableState currentState = catchableState.free;

    private bool isReady = false;

    private Vector3 targetPosition;



    private void Update()
    {
        if(isReady && currentState == catchableState.free)
        {
            // Making a settled object kinematic stops it from sliding further. Release turns
            // physics back on if the object is freed again.
            if(GetComponent<Rigidbody>().velocity.magnitude < 0.1f)
            {
                GetComponent<Rigidbody>().isKinematic = true;
            }
        }

        if(currentState == catchableState.holded)
        {
            transform.position = targetPosition;
        }
    }

    public void Catched()
    {
        holdedAspect.SetActive(true);
        freeAspect.SetActive(false);
        pointedAspect.SetActive(false);

        // As a trigger, the held object passes through other objects instead of pushing them while
        // its position is set directly.
        GetComponent<Collider>().isTrigger = true;
        GetComponent<Rigidbody>().isKinematic = true;
    }

    public void Release()
    {
        holdedAspect.SetActive(false);
        freeAspect.SetActive(true);
        pointedAspect.SetActive(false);

        GetComponent<Collider>().isTrigger = false;
        GetComponent<Rigidbody>().isKinematic = false;
    }

    public void Pointed()
    {
        holdedAspect.SetActive(false);
        freeAspect.SetActive(false);
        pointedAspect.SetActive(true);
    }

    public void ChangeState(catchableState newState)
    {
        if(newState != currentState)
        {
            switch (newState)
            {
                case catchableState.free:
                    Release();
                    break;

                case catchableState.holded:
                    Catched();
                    break;

                case catchableState.pointed:
                    Pointed();
                    break;
            }
        }
        currentState = newState;
    }

    public void FollowPoint(Vector3 targetPosition)
    {
        this.targetPosition = targetPosition;
    }

    public void SetReady(bool isReady)
    {
        this.isReady = isReady;
    }
    
    public bool IsReady()
    {
        return isReady;
    }

}
