using UnityEngine;

/// <summary>
/// Turns the touches of each frame into events. _deltaPos is zero on began, the frame's movement
/// on moved, and the whole movement since began on ended (zero for a tap).
/// </summary>
public class EventTouch : MonoBehaviour {
	public delegate void EventTouchDelegate(EventTouch e);
	public event EventTouchDelegate eventTouchBegan;
	public event EventTouchDelegate eventTouchMoved;
	public event EventTouchDelegate eventTouchEnded;
	public event EventTouchDelegate eventTouchMultiTouchBegan;
	public event EventTouchDelegate eventTouchMultiTouchEnded;
	public event EventTouchDelegate eventSwipeLeft;
	public event EventTouchDelegate eventSwipeRight;
	public Vector2 _deltaPos;

	static EventTouch _shareInstance;
	// Least horizontal movement, in pixels, that counts as a swipe.
	const float swipeMin = 50f;
	Vector2 _beganPos;
	bool _isMultiTouch;

	public static EventTouch share(){
		return _shareInstance;
	}

	void Awake(){
		_shareInstance = this;
	}

	void Update () {
		if(Input.touchCount >= 2){
			if(!_isMultiTouch){
				_isMultiTouch = true;
				raise(eventTouchMultiTouchBegan);
			}
			return;
		}
		if(_isMultiTouch){
			_isMultiTouch = false;
			raise(eventTouchMultiTouchEnded);
		}
		if(Input.touchCount != 1)
			return;
		Touch touch = Input.GetTouch(0);
		switch(touch.phase){
		case TouchPhase.Began:
			_beganPos = touch.position;
			_deltaPos = Vector2.zero;
			raise(eventTouchBegan);
			break;
		case TouchPhase.Moved:
			_deltaPos = touch.deltaPosition;
			raise(eventTouchMoved);
			break;
		case TouchPhase.Ended:
			_deltaPos = touch.position - _beganPos;
			raise(eventTouchEnded);
			// A swipe is mainly horizontal and past swipeMin.
			if(Mathf.Abs(_deltaPos.x) > Mathf.Abs(_deltaPos.y) && Mathf.Abs(_deltaPos.x) >= swipeMin)
				raise(_deltaPos.x < 0 ? eventSwipeLeft : eventSwipeRight);
			break;
		}
	}

	void raise(EventTouchDelegate handler){
		if(handler != null)
			handler(this);
	}
}
