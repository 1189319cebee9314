/*
 * Orbits a camera around a focus transform from touch and mouse input. Once EnableRotate
 * subscribes the handlers to EventTouch, touch drags change the yaw x and the pitch y. Each Update
 * eases the focus rotation toward those angles, zooms along the camera's local z by pinch or
 * scroll wheel, and clamps that depth. RotateTo sets a target yaw and messages a GameObject once
 * the rotation settles.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{

	Touch	touch;
	Touch	touch1;
	Touch	touch2;
	
	private float rotateSpeed = 5.0f;
	private float rotateSpeed2 = 3.0f;
	private float deltaAngle = 10.0f;
	
	/// <summary>
	/// These are ratios of a 1024x768 reference screen to the actual one. On a 2048-wide screen
	/// scaleW is 0.5, which halves the effect of each pixel moved.
	/// </summary>
	private float scaleW;
	private float scaleH;

	Vector2 delta;

	private float pinchDistance;
	private Vector3 retunPos;

	public float x;
	public float y;
	public Quaternion rotation;
	public Quaternion rotationCurrent;

	public bool enableClampY = false;
	public float _posZ = 0f;
	public float pinchDistanceDelta;	
	public Transform _focusPoint;
	public float minZoom;
	public float maxZoom;
	public float yMinLimit;
	public float yMaxLimit;
	public float zoomSpeed;
	public bool isUseMouse = false;
	
	public bool isRotate;
	
	public static CameraControl share;
	
	private Vector2 prevPos;

	public int _countTap;
	
	void Awake(){
		scaleW = 1024.0f / Screen.width;
		scaleH = 768.0f / Screen.height;
		_countTap = 0;
		
		share = this;
		isUseMouse = false;
		zoomSpeed = 0.5f;
		isRotate = true;
		
		// The angles start from the focus point's current orientation, so the first Slerp does not
		// jump.
		x = _focusPoint.eulerAngles.y;
		y = _focusPoint.eulerAngles.x;
		
		// Only these exact widths change the speeds; any other width keeps the defaults.
		if( Screen.width == 480) {
			rotateSpeed = 1.5f;
			rotateSpeed2 = 1.5f;
			zoomSpeed = 0.2f;
		} else if( Screen.width == 960) {
			rotateSpeed = 2f;
			rotateSpeed2 = 1.5f;
		} else if( Screen.width == 800) {
			zoomSpeed = 0.3f;
		}
		
	}

	private Quaternion _rotCube;
	private Quaternion _rotCubeEnd;

	/// <summary>
	/// Touch drags rotate the camera only after this call; OnDestroy removes the same five
	/// handlers.
	/// </summary>
	public void EnableRotate(){
		EventTouch.share().eventTouchBegan += eventTouchBegan;
		EventTouch.share().eventTouchMoved += eventTouchMoved;
		EventTouch.share().eventTouchEnded += eventTouchEnded;
		EventTouch.share().eventTouchMultiTouchBegan += eventTouchMultiTouchBegan;
		EventTouch.share().eventTouchMultiTouchEnded += eventTouchMultiTouchEnded;
	}

	void OnDestroy()
	{
		EventTouch.share().eventTouchBegan -= eventTouchBegan;
		EventTouch.share().eventTouchMoved -= eventTouchMoved;
		EventTouch.share().eventTouchEnded -= eventTouchEnded;
		EventTouch.share().eventTouchMultiTouchBegan -= eventTouchMultiTouchBegan;
		EventTouch.share().eventTouchMultiTouchEnded -= eventTouchMultiTouchEnded;
	}
	
	public void eventTouchMultiTouchEnded(EventTouch e){
	}
	
	/// <summary>
	/// A second finger stops drag rotation until the next single touch begins, so a pinch does not
	/// also rotate.
	/// </summary>
	public void eventTouchMultiTouchBegan(EventTouch e){
		isRotate = false;
	}
	
	public void eventTouchBegan(EventTouch e){
		isRotate = true;
		
	}
	
	private GameObject target;
	private string methodName;
	public void eventTouchMoved(EventTouch e){
		if(isRotate && this.enabled){
			x += e._deltaPos.x * scaleW * Time.deltaTime * rotateSpeed;
			y -= e._deltaPos.y * scaleH * Time.deltaTime * rotateSpeed;
		
		}
	}
	
	public void eventTouchEnded(EventTouch e){
		// Only a release with no movement counts as a tap.
		if(e._deltaPos.x == 0.0f && e._deltaPos.y == 0.0f ){
			if(PaintMode.share ()._isPaint || PaintMode.share()._isCustomColor){
				if(!PaintMode.share ()._isCheckSlider && !HeatMap.share ()._applyHeatMap)
				{
					_countTap++;
					Debug.Log ("count tap "+_countTap);
					// After the increment _countTap is at least 1, so any tap that reaches here
					// closes the painter unless colour selection is flagged. The flag tested here
					// is the one left by the previous tap, because it is refreshed below.
					if (_countTap >= 1 && !PaintMode.share ()._isCheckColorSelection) {
					
						Debug.Log ("count tap "+_countTap);
						PaintMode.share ()._brightnessSlider.SetActive (false);
						PaintMode.share().turnOffPainter();
						_countTap = 0;
					} 
				} else {
					_countTap = 0;
				}
				if (!WebCamSetup.share().checkColor) 
				{
					PaintMode.share ()._isCheckColorSelection = false;
				} else {
					PaintMode.share ()._isCheckColorSelection = true;
				}
								
				PaintMode.share ()._isCheckSlider = false;
			}
		}
	}
	
	public void ControlEventTOuchMove(bool a){
	}

	/// <summary>
	/// Each angle wraps by one turn once past ±360, then pitch is clamped to the limits; yaw is
	/// never clamped.
	/// </summary>
	private void clampAngle() {
		if(y < -360F){
			y += 360F;
		}
		if(y > 360F){
			y -= 360F;
		}
		y = Mathf.Clamp (y, yMinLimit, yMaxLimit);
		
		if(x < -360F){
			x += 360F;
		}
		if(x > 360F){
			x -= 360F;
		}		
	}
	
	public void TransformToXYRotation(float x, float y){
	}
	
	void Update ()
	{
		
		transform.LookAt (_focusPoint);
		
		// Clamping turns on only once y first falls inside the limits, so a starting pitch outside
		// them is not snapped to a limit.
		if (enableClampY) {
			clampAngle();	
		}
		else {
			if( y >= yMinLimit && y <= yMaxLimit ) enableClampY = true;
		}

		calculateMinZoomBasedOnPosition(transform.position.x);
		
		#region moving camera along z axis (zooming)

		if (isUseMouse && Input.GetAxis ("Mouse ScrollWheel") != 0) {
			pinchDistanceDelta = Input.GetAxis ("Mouse ScrollWheel");
			Vector3 moveCameraVector = new Vector3 (0, 0, 1) * pinchDistanceDelta * Time.deltaTime * zoomSpeed;
			transform.Translate (moveCameraVector);
		}
		if (Input.touchCount == 2) {
			
			touch1 = Input.touches [0];
			touch2 = Input.touches [1];	
			
			// The previous frame's finger distance is rebuilt by subtracting each deltaPosition.
			// With fingers 100 px apart now and 90 before, and scaleW 1, the delta is +10 and the
			// camera moves forward 10·deltaTime·zoomSpeed.
			pinchDistance = Vector2.Distance(touch1.position, touch2.position);
			float prevDistance = Vector2.Distance (touch1.position - touch1.deltaPosition, touch2.position - touch2.deltaPosition);
			pinchDistanceDelta = (pinchDistance - prevDistance) * scaleW;
			
			Vector3 moveCameraVector = new Vector3(0, 0, 1) * pinchDistanceDelta * Time.deltaTime * zoomSpeed * scaleW;
			transform.Translate(moveCameraVector);
			
		}
			
		Vector3 p = transform.localPosition;
			
		// The camera sits at negative local z behind the focus point, so the depth is held between
		// -maxZoom and -minZoom.
		if( p.z < -maxZoom ) p.z = -maxZoom;
		if( p.z > -minZoom ) p.z = -minZoom;
			
		transform.localPosition = p;
		#endregion
		
		rotation = Quaternion.Euler (y , x , 0);
		_focusPoint.rotation = Quaternion.Slerp (_focusPoint.rotation, rotation, Time.deltaTime * scaleW * rotateSpeed2);
		
		rotationCurrent = _focusPoint.rotation;
		
		// After RotateTo, once the eased rotation comes within 0.2 degrees of the target, the
		// stored method is sent a single time.
		if( !isComplete ){
			float delta = Quaternion.Angle(_focusPoint.rotation, rotation);
			Debug.Log("Rotate distance: "+delta);
			if( delta < 0.2f ){
				Debug.Log("Rotate complete");
				isComplete = true;
				if( target != null ){
					target.SendMessage(methodName);
				}
			}
		}
		
		// This keeps the camera on the focus point's local z axis, so only the focus rotation
		// orbits it.
		transform.localPosition = new Vector3(0, 0, transform.localPosition.z);
		
	}
	
	private bool isComplete = true;
	
	/// <summary>
	/// Only the yaw changes here. With a null target the rotation still completes, but no message
	/// is sent.
	/// </summary>
	public void RotateTo(float _x, GameObject _target, string _methodName) {
		x = _x;
		isComplete = false;
		target = _target;
		methodName = _methodName;
	}
	
	
	private void calculateMinZoomBasedOnPosition(float horz){
		

		// minZoom = Lerp(1.8, 3.3, |x/2.7|), and Lerp clamps t to 0..1. An x of 0 gives 1.8, ±1.35
		// gives 2.55, and |x| ≥ 2.7 gives 3.3.
		horz /= 2.7f;
		
		if( horz < 0.0f ) horz = -horz;
		
		minZoom = Mathf.Lerp(1.8f, 3.3f, horz);
		
	}
}
