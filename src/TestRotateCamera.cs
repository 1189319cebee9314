/*
 * Orbits this camera around the car once a car exists, then hands control to CameraControl. Each
 * frame it turns speed × deltaTime degrees about the world up axis and subtracts that from
 * rotation, which starts at 360. speed rises by 0.2 per frame while rotation is at least 175 and
 * falls by 0.2 after that, so the turn eases in and out. While isPlaying, a tap or click, or
 * rotation reaching 1 or speed reaching 0, ends the orbit through handle.
 */
using UnityEngine;

public class TestRotateCamera : MonoBehaviour {
	public static TestRotateCamera share;
	public float time = 0;
	public float speed = 0;
	public bool isPlaying = false;
	public bool isFinish = false;
	public int count = 0;
	public Vector3 current;
	public CameraControl cameraControl; 
	public GameObject[] _PosList;
	public float rotation =  360;
	private int countTap = 0;
	void Awake(){
		share = this;
	}
	
	// Use this for initialization
	void Start () {
		isPlaying = false;
		isFinish = true;
		count = 0;
		time = 10f;
		countTap = 0;
		speed = 10;
	}
	
	// Update is called once per frame
	void Update () {
		if(isPlaying){
			if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Ended){
				handle();
			}else if(Input.GetMouseButtonUp(0)){
				handle();
			}
		}
		if(SceneManager.share._car){
		  isFinish = false;
		  transform.RotateAround(SceneManager.share._car.transform.position, Vector3.up, -speed * Time.deltaTime);  
		  rotation -= speed * Time.deltaTime;
		  if(rotation >= 175){
		  	speed += 0.2f;
		  }else{
		  	speed -= 0.2f;
		  }
		  if(rotation <= 1||speed <=0){
			  if(isPlaying){
			  	speed = 0;
				handle();
			  }		  	
		  }
		}
	}
	
	void handle(){
  		speed = 0;
  		isPlaying = false;
  		count = _PosList.Length;
		completeAnimation();
		// Disabling the component stops Update, so the orbit does not resume.
		enabled = false;
		Debug.Log("Stop camera rotation");
	}
	
	void completeAnimation()
	{
		isPlaying = false;	
		isFinish = true;
		cameraControl.enabled = true;
		// CameraControl carries on from the current angles: the euler x (pitch) goes to its y and
		// the euler y (yaw) goes to its x.
		cameraControl.y = this.gameObject.transform.eulerAngles.x;
		cameraControl.x =this.gameObject.transform.eulerAngles.y;
		cameraControl.EnableRotate();
		cameraControl.enableClampY = false;
		
		SceneManager.share._isOpeningHelp = false;
		SceneManager.share.enableAllButtons(true);
		
		SceneManager.share.EventTouchEnable();
	}
}
