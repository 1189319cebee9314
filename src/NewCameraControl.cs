/*
 * Drives an orbit-and-pan camera around _focusPoint. The camera always looks at the point, and a
 * touch drag either turns the point or slides it along world x within ±m_TranslateRange. Update
 * picks the drag mode each frame from the point's x position, its yaw and the last swipe. It also
 * zooms by mouse wheel or two-finger pinch within minZoom..maxZoom. RotateTo starts an eased turn
 * that Update finishes before notifying a target.
 */
using UnityEngine;

public class NewCameraControl : MonoBehaviour {
	public float rotateSpeed = 3.5f;
	float rotateSpeed2 = 0.58f;
	float clampSpeed = 0.25f;

	public float translateSpeed = 0.05f;
	Touch touch;
	Touch touch1;
	Touch touch2;
	float scaleW, scaleH;
	Vector2 delta;
	float pinchDistance;
	Vector3 retunPos;
	public float x;
	public float y;
	Quaternion rotation;
	public float _posZ;
	float pinchDistanceDelta;
	public Transform _focusPoint;

	public float minZoom, maxZoom;
	public float yMinLimit;
	public float yMaxLimit;
	public float zoomSpeed;

	public bool isUseMouse = false;
	public bool isRotate = false;
	public bool isTranslate = false;
	bool isComplete = true;

	Vector2 prevPos;

	Quaternion _rotCube;
	Quaternion _rotCubeEnd;


	void Awake()
	{
		// The factors scale input to a 1024x768 reference; on a 2048-wide screen scaleW is 0.5 and
		// rotateSpeed drops from 3.5 to 1.75.
		scaleW = (float)1024 / Screen.width;
		scaleH = (float)768 / Screen.height;
		rotateSpeed = rotateSpeed * 1024 / Screen.width; 
		rotateSpeed2 = rotateSpeed2 * 1024 / Screen.width; 
		isUseMouse = false;
		EventTouch.share ().eventTouchMoved += new EventTouch.EventTouchDelegate (eventTouchMoved);
		EventTouch.share ().eventSwipeLeft += new EventTouch.EventTouchDelegate (eventSwipeLeft);
		EventTouch.share ().eventSwipeRight += new EventTouch.EventTouchDelegate (eventSwipeRight);
		isRotate = true;
		isTranslate = false;
		// Yaw x and pitch y start from the focus point's current angles, so the first drag does
		// not jump.
		x = _focusPoint.eulerAngles.y;
		y = _focusPoint.eulerAngles.x;
		// With a range of 0 the point is pinned at x=0, and since -0 equals 0 both end tests in
		// Update hold there; the +range branch is tried first.
		m_TranslateRange = 0.0f;
		var_TranslateRange = 1.0f;
		camDir = DIRECTION.NA;
		share = this;
		// This and zoomSpeed in Start override any Inspector value.
		yMaxLimit = 72;
	}

	void Start() { 
	zoomSpeed = 0.1f;	
	}

	public void eventTouchMoved(EventTouch e)
	{
		if(isRotate && enabled){
			x += e._deltaPos.x * scaleW * Time.deltaTime * rotateSpeed;
			y -= e._deltaPos.y * scaleH * Time.deltaTime * rotateSpeed;
			clampAngle();
			
			// Exact float comparison: only at the left end is yaw kept within 0..180, and
			// everywhere else it is kept within 180..360. With range 2 and the point at -2,
			// dragging yaw to 200 yields 180; 360 wraps to 0 only when no swipe has been seen.
			if(_focusPoint.position.x == -m_TranslateRange){
				x = Mathf.Clamp(x,0,180);
			}
			else{
				x = Mathf.Clamp(x,180,360);
				if(camDir == DIRECTION.NA && x == 360){
					x = 0;
				}
			}
			Quaternion rotation = Quaternion.Euler(y, x, 0);
			_focusPoint.rotation = rotation;
		}
		
		if(isTranslate && enabled){
			// A dot product of 0..1 means the camera's right points along world +x, so dragging
			// right lowers x; otherwise the sign flips, and either way the point follows the
			// finger on screen.
			float dot = Vector3.Dot(transform.right, Vector3.right);
			if(dot >= 0 && dot <= 1){
				Vector3 pos = _focusPoint.position;
				pos.x += -e._deltaPos.x * scaleW * Time.deltaTime * translateSpeed;
				pos.x = Mathf.Clamp (pos.x, -m_TranslateRange, m_TranslateRange);
				_focusPoint.position = pos;
			}else{	
				Vector3 pos = _focusPoint.position;
				pos.x += e._deltaPos.x * scaleW * Time.deltaTime * translateSpeed;
				pos.x = Mathf.Clamp (pos.x, -m_TranslateRange, m_TranslateRange);
				_focusPoint.position = pos;
			}
			// Pitch still follows vertical drags while panning.
			y -= e._deltaPos.y * scaleH * Time.deltaTime * rotateSpeed;
			clampAngle();
			
			Quaternion rotation = Quaternion.Euler(y, x, 0);
			_focusPoint.rotation = rotation;
		}
		
	}
	
	public void eventSwipeLeft(EventTouch e)
	{
		// A left swipe records RIGHT and a right swipe records LEFT; Update has cases only for NA
		// and RIGHT, so after LEFT it leaves the mode unchanged at either end.
		camDir = DIRECTION.RIGHT;
	}
	
	public void eventSwipeRight(EventTouch e)
	{
		camDir = DIRECTION.LEFT;
	}

	/// <summary>
	/// Each true call adds another copy of the handlers on top of those from Awake, so one drag
	/// then runs eventTouchMoved once per copy.
	/// </summary>
	public void ControlEventTOuchMove(bool a)
	{
		if (a == true) {
			EventTouch.share ().eventTouchMoved += new EventTouch.EventTouchDelegate (eventTouchMoved);
			EventTouch.share ().eventSwipeLeft += new EventTouch.EventTouchDelegate (eventSwipeLeft);
			EventTouch.share ().eventSwipeRight += new EventTouch.EventTouchDelegate (eventSwipeRight);
		} else {
			EventTouch.share ().eventTouchMoved -= new EventTouch.EventTouchDelegate (eventTouchMoved);
			EventTouch.share ().eventSwipeLeft -= new EventTouch.EventTouchDelegate (eventSwipeLeft);
			EventTouch.share ().eventSwipeRight -= new EventTouch.EventTouchDelegate (eventSwipeRight);
		}
	}
	void clampAngle(){
		// Wraps at most one turn, then clamps; for example, -370 becomes -10 before the limits
		// apply.
		if ( y < -360F )
			y += 360F;
		if ( y > 360F )
			y -= 360F;			
		y = Mathf.Clamp (y, yMinLimit, yMaxLimit);
	}

	/// <summary>
	/// Set to 1 in Awake; m_TranslateRange, not this, bounds the pan.
	/// </summary>
	public float var_TranslateRange;
	/// <summary>
	/// The last swipe seen, starting as NA.
	/// </summary>
	public DIRECTION camDir;
	public float m_TranslateRange;
	bool isChangeAngle = false;
	public static NewCameraControl share;

	public void TransformToXYRotation(float x, float y){
	}

	/// <summary>
	/// Eases pitch towards y while easing yaw towards 0.
	/// </summary>
	void UpdateInputFarMode(){
		clampAngle();
		rotation = Quaternion.Euler(y, 0, 0);
		_focusPoint.rotation = Quaternion.Slerp(_focusPoint.rotation, rotation, Time.deltaTime * rotateSpeed2);
	}

	void UpdateInputNearMode(){
	}
	
	void Update(){
		// Aiming comes first, so the camera faces the focus point before any zoom step moves it.
		transform.LookAt (_focusPoint);
			
		if(isUseMouse){
			// A wheel step that would leave the zoom range is undone, whereas a pinch snaps to the
			// limit instead.
			if (Input.GetAxis ("Mouse ScrollWheel") != 0) {
				pinchDistanceDelta = Input.GetAxis ("Mouse ScrollWheel");
				Vector3 dir = new Vector3 (0, 0, 1) * pinchDistanceDelta * Time.deltaTime * zoomSpeed;
				transform.Translate (dir);
				float dst = Vector3.Distance (_focusPoint.position, transform.position);
				if (dst >= maxZoom || dst <= minZoom) {
					transform.Translate (-dir);
				}
			} 
		}else if (Input.touchCount == 2) {
			touch1 = Input.touches [0];
			touch2 = Input.touches [1];
			pinchDistance = Vector2.Distance (touch1.position, touch2.position);
			float prevDistance = Vector2.Distance (touch1.position - touch1.deltaPosition, touch2.position - touch2.deltaPosition);
			// Spreading the fingers gives a positive delta and moves the camera forward; going
			// from 300 to 320 px apart on a 1024-wide screen gives 20.
			pinchDistanceDelta = (pinchDistance - prevDistance)*scaleW;
			
			Vector3 dir = new Vector3 (0, 0, 1) * pinchDistanceDelta * Time.deltaTime * zoomSpeed;
			transform.Translate (dir);
			float dst = Vector3.Distance (_focusPoint.position, transform.position);
			
			// This places the camera at local (0, 0, -limit), which is that distance behind the
			// point only when the camera is parented to it.
			if (dst >= maxZoom) {
				transform.localPosition = new Vector3(0, 0, -1*maxZoom);
			}
			if( dst <= minZoom){
				transform.localPosition = new Vector3(0, 0, -1*minZoom);
			}
		}
		// With no swipe at the right end, yaw 0..90 pans and any other yaw rotates; at the left
		// end, yaw 0..180 rotates and the rest pans; between the ends it always pans.
		if (_focusPoint.position.x == m_TranslateRange) {
			if (camDir == DIRECTION.NA) {
				if ((_focusPoint.eulerAngles.y >= 0f) && (_focusPoint.eulerAngles.y <= 90f)) {
					isTranslate = true;
					isRotate = false;
				} else if((_focusPoint.eulerAngles.y >= 180f) && (_focusPoint.eulerAngles.y < 360f)) {
					isTranslate = false;
					isRotate = true; 
				}else {
					isTranslate = false;
					isRotate = true; 
				}
			} else if (camDir == DIRECTION.RIGHT) {
				// After a RIGHT swipe at the right end, yaw exactly 180 rotates; above 180 it pans
				// only when the camera's right points along world -x within 0.0001.
				if(_focusPoint.eulerAngles.y >= 180 && _focusPoint.eulerAngles.y < 360){
					if(_focusPoint.eulerAngles.y == 180){
						isTranslate = false;
						isRotate = true;
					}else if(_focusPoint.eulerAngles.y > 180 && _focusPoint.eulerAngles.y <= 360){
						float dot = Vector3.Dot(transform.right, Vector3.right);
						if(Mathf.Abs(dot + 1) < 0.0001f){
							isTranslate = true;
							isRotate = false;
						}else{
							isTranslate = false;
							isRotate = true;
						}
					}else{
						isTranslate = true;
						isRotate = false;
					}
				}else if (_focusPoint.eulerAngles.y <= 0f ){
					x = 360;
					isTranslate = false;
					isRotate = true; 
				}else{
					isTranslate = false;
					isRotate = true; 
				}
			} 
		} else if (_focusPoint.position.x == - m_TranslateRange) {
			if (camDir == DIRECTION.NA) {
				if ((_focusPoint.eulerAngles.y >= 0f) && (_focusPoint.eulerAngles.y <= 180f)) {
					isTranslate = false;
					isRotate = true;
				} else {
					isTranslate = true;
					isRotate = false;
				}
			} else if (camDir == DIRECTION.RIGHT) {
				// After a RIGHT swipe at the left end, yaw exactly 0 pans, yaw up to 270 rotates,
				// and 270 and beyond pans.
				if (_focusPoint.eulerAngles.y >= 0f && _focusPoint.eulerAngles.y < 270){
					if(_focusPoint.eulerAngles.y == 0f){
						isTranslate = true;
						isRotate = false;
					}else{
						isTranslate = false;
						isRotate = true; 
					}
				}else{
					isTranslate = true;
					isRotate = false;
				}
			} 
		} else {
			isTranslate = true;
			isRotate = false;
		}

		if (!isComplete) {
			// The focus point turns towards the yaw that RotateTo set, at the slerp speed of this class.
			rotation = Quaternion.Euler(y, x, 0);
			_focusPoint.rotation = Quaternion.Slerp(_focusPoint.rotation, rotation, Time.deltaTime * rotateSpeed2);
			// The turn ends once it is within 0.2 degrees; each frame covers deltaTime *
			// rotateSpeed2 of the remaining gap, so it slows as it nears.
			float dis = Quaternion.Angle(_focusPoint.rotation, rotation);
			Debug.Log("Rotate distance: " + dis);
			if (dis < 0.2f)
			{
				Debug.Log("Rotate complete");
				isComplete = true;
				if (target != null)
					target.SendMessage (methodName);
			}
		}
	}
	/// <summary>
	/// The target and method name are stored by RotateTo and used once the turn ends; with no
	/// target, completion sends nothing.
	/// </summary>
	GameObject target;
	string methodName;
	/// <summary>
	/// Only the target yaw is stored here; Update turns the focus point to it, then sends the message.
	/// </summary>
	public void RotateTo (float _x, GameObject _target, string _methodName)
	{
		// A drag during the turn also changes x, which moves the goal.
		x = _x;
		isComplete = false;
		target = _target;
		methodName = _methodName;
	}
}
