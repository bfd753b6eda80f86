/*
 * Lets the player pick up an object with a ray from the AR camera and carry it onto surfaces. A
 * small state machine maps each state to a method that Update runs. onEnter is true only on the
 * first frame after a state change, so entry actions happen once. In Free, the object under the
 * camera's forward ray is marked pointed and the one pointed before is freed; a press or touch on
 * an object that isn't ready switches to catching. Catch marks the object held and keeps moving it
 * onto the nearest other surface the ray hits, until no touch remains.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class Builder3DCatcherController : MonoBehaviour {

    private enum CatcherState
    {
        Stoped, Free, catching
    }
    private CatcherState currentState;
    private CatcherState oldState;

    public Builder3DCatchable pointedObject { get; private set; }
    public Builder3DCatchable oldObject { get; private set; }

    private bool onEnter;
    private Dictionary<CatcherState, Action> fsm = new Dictionary<CatcherState, Action>();

    public void Init()
    {
        // Init can run more than once. This guard stops a second call from adding the same keys
        // again, which Dictionary.Add would reject with an exception.
        if (!fsm.ContainsKey(CatcherState.Stoped))
        {
            fsm.Add(CatcherState.Stoped, Stop);
            fsm.Add(CatcherState.Free, Free);
            fsm.Add(CatcherState.catching, Catch);
        }
        pointedObject = null;
        ChangeState(CatcherState.Free);
    }

    private void Update()
    {
        Vector3 targetPos = GamesManager.Instance.ManagerLoader.ARCamera.transform.position;
        // The arrow keys move the AR camera along the world axes at one unit per second.
        if (Input.GetKey(KeyCode.UpArrow ))
        {
            GamesManager.Instance.ManagerLoader.ARCamera.transform.position = targetPos + new Vector3(0, 0, 1) * Time.deltaTime;
        }
        if (Input.GetKey(KeyCode.DownArrow))
        {
            GamesManager.Instance.ManagerLoader.ARCamera.transform.position = targetPos + new Vector3(0,0,-1) * Time.deltaTime;
        }
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            GamesManager.Instance.ManagerLoader.ARCamera.transform.position = targetPos + new Vector3(-1, 0, 0) * Time.deltaTime;
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            GamesManager.Instance.ManagerLoader.ARCamera.transform.position = targetPos + new Vector3(1, 0, 0) * Time.deltaTime;
        }
        // This is compared before oldState is updated, so onEnter is true only on the first frame
        // after ChangeState. A change made inside a handler is seen on the next frame.
        onEnter = currentState != oldState;
        oldState = currentState;
        // Stoped skips the handler table, so Update never runs the Stop entry mapped in Init.
        if (currentState == CatcherState.Stoped) { return; }
        fsm[currentState]();
    }
    private void ChangeState(CatcherState newState)
    {
        currentState = newState;
    }


    public void Stop()
    {
        Free();
    }

    private void Free()
    {
        // When Free is entered while an object is pointed, oldObject still names the object
        // carried in Catch, because Catch never changes it. That object goes back to the free look
        // and physics.
        if (onEnter && pointedObject != null)
        {
            oldObject.ChangeState(Builder3DCatchable.catchableState.free);
        }
        //raycast

        RaycastHit hit;

        if (Physics.Raycast(GamesManager.Instance.ManagerLoader.ARCamera.transform.position, GamesManager.Instance.ManagerLoader.ARCamera.transform.forward, out hit, float.PositiveInfinity))
        {
            pointedObject = hit.collider.gameObject.GetComponent<Builder3DCatchable>();
        }
        else
        {
            pointedObject = null;
        }

        if(pointedObject != null)
        {
            pointedObject.ChangeState(Builder3DCatchable.catchableState.pointed);
        }

        if(oldObject != null && oldObject != pointedObject)
        {
            oldObject.ChangeState(Builder3DCatchable.catchableState.free);
        }

        oldObject = pointedObject;

        // Only objects not yet marked ready can be grabbed; a ready object stays where it is.
        if((Input.GetMouseButton (0) || Input.touchCount > 0) && pointedObject != null)
        {
            if(!pointedObject.GetComponent<Builder3DCatchable>().IsReady())
                ChangeState(CatcherState.catching);
        }
    }
    private void Catch()
    {
        if (onEnter)
        {
            if(pointedObject == null)
            {
                ChangeState(CatcherState.Free);
                return;
            }
            pointedObject.ChangeState(Builder3DCatchable.catchableState.holded);
        }

        bool isTouching = false;
        // This is true when no finger touches the screen, which ends the carry at the end of this
        // frame.
        isTouching = Input.touchCount == 0;
        

        RaycastHit[] hits = Physics.RaycastAll(GamesManager.Instance.ManagerLoader.ARCamera.transform.position, GamesManager.Instance.ManagerLoader.ARCamera.transform.forward, float.PositiveInfinity);

        // RaycastAll returns its hits in no set order. Sorting them by distance lets the loop
        // below take the nearest surface.
        Array.Sort(hits, (RaycastHit hit1, RaycastHit hit2) => hit1.distance.CompareTo(hit2.distance));

        if(hits.Length > 0)
        {
            bool firstHitFinded = false; 
            foreach (var hit in hits)
            {

                // The carried object's own collider is skipped so the object is not placed on
                // itself. Only the first other hit sets the target.
                if(!firstHitFinded && hit.collider.gameObject != pointedObject.gameObject)
                {
                    firstHitFinded = true;
                    pointedObject.gameObject.transform.rotation = Quaternion.identity;
                    pointedObject.GetComponent<Builder3DCatchable>().FollowPoint(CalculateUpCollitionPosition(hit.point, pointedObject.gameObject));
                }      
            }
        }

        if (isTouching)
        {
            ChangeState(CatcherState.Free);
        }


    }

    static Comparison<RaycastHit> rh;

    private Vector3 CalculateUpCollitionPosition(Vector3 hitPoint, GameObject obj)
    {
        Bounds objBounds = obj.GetComponent<Collider>().bounds;

        RaycastHit hit;

        // A sphere with radius extents.z is cast straight down from 10000 units above the object.
        // On a hit, the object's bottom is put on the ray's hit point: a hit at y 0.5 with half
        // height 0.25 gives y 0.75. With no hit, the object keeps its position.
        if (Physics.SphereCast(objBounds.center + new Vector3(0, 10000, 0), objBounds.extents.z, new Vector3(0, -1, 0), out hit, float.PositiveInfinity))
        {
            return new Vector3(hitPoint.x, hitPoint.y + objBounds.extents.y, hitPoint.z);
        }
        else
        {
            return obj.transform.position;
        }
    }

    public bool CatcherIsFree()
    {
        return currentState == CatcherState.Free;
    }
}
