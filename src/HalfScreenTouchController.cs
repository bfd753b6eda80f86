/*
 * Turns raw touches into edge events for the two halves of the screen. Each frame every touch is
 * classed as left or right of the vertical midline, the result is compared with the previous
 * frame, and only on a change does SendMessage call LeftScreenTouched/LeftScreenReleased or
 * RightScreenTouched/RightScreenReleased on this GameObject.
 */
using UnityEngine;

public class HalfScreenTouchController : MonoBehaviour {

	Transform p1Paddle;
	Rect p1Zone;

	enum TouchState
	{
		Free,
		Touching,
		Released
	};

	TouchState p1ZoneTouched;
	TouchState oldp1ZoneTouched;
	
	Transform p2Paddle;

	TouchState p2ZoneTouched;
	TouchState oldp2ZoneTouched;
	
	// Use this for initialization
	void Start () {
		// Built once in Start from the screen width at that moment. Rect.Contains includes the
		// left edge and excludes the right one, so on a 1080-pixel-wide screen a touch at x 539.9
		// is left and one at x 540 falls to the right half.
		p1Zone = new Rect(0f,0f,(int)(Screen.width*0.5),Screen.height);
		
		oldp1ZoneTouched = TouchState.Free;
		oldp2ZoneTouched = TouchState.Free;
	}
	
	// Update is called once per frame
	void Update () {
	
		p1ZoneTouched = TouchState.Free;
		p2ZoneTouched = TouchState.Free;
		foreach(Touch t in Input.touches){
			if (p1Zone.Contains(t.position)){
				p1ZoneTouched = TouchState.Touching;
			}else{
				p2ZoneTouched = TouchState.Touching;
			}
		}
		
		// Update only ever assigns Free or Touching, so one message goes out per transition; three
		// fingers held in the same half still produce a single Touched.
		if (oldp1ZoneTouched != p1ZoneTouched){
			oldp1ZoneTouched = p1ZoneTouched;
			if (p1ZoneTouched == TouchState.Free){
				SendMessage("LeftScreenReleased");
			}
			if (p1ZoneTouched == TouchState.Touching){
				SendMessage("LeftScreenTouched");
			}
		}
		if (oldp2ZoneTouched != p2ZoneTouched){
			oldp2ZoneTouched = p2ZoneTouched;
			if (p2ZoneTouched == TouchState.Free){
				SendMessage("RightScreenReleased");
			}
			if (p2ZoneTouched == TouchState.Touching){
				SendMessage("RightScreenTouched");
			}
		}
	}
}
