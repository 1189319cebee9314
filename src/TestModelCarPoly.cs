/*
 * Lets the user switch between four versions of the car model with on-screen buttons and shows the
 * chosen name. Each button puts its model at the world origin and moves the other three to (0,
 * 100, 0).
 */
using UnityEngine;

public class TestModelCarPoly : MonoBehaviour {

	public Transform _lowpoly;
	public Transform _mediumpoly;
	public Transform _highpoly;
	public Transform _highShader;
	
	private string _type;
	private GUIStyle _stype;
	// Use this for initialization
	void Start () {
		// Font size 30 applies only to the label; the buttons use the default skin.
		_stype = new GUIStyle();
		_stype.fontSize = 30;
		_type = "LOW";
	}
	
	void OnGUI(){
		if (GUILayout.Button("LOW", GUILayout.Width(180),GUILayout.Height(50))){
			_type = "LOW";
			_lowpoly.position = new Vector3(0,0,0);
			_mediumpoly.position = new Vector3(0,100,0);
			_highpoly.position = new Vector3(0,100,0);
			_highShader.position = new Vector3(0,100,0);
		}
		
		if (GUILayout.Button("MEDIUM", GUILayout.Width(180),GUILayout.Height(50))){
			_type = "MEDIUM";
			_lowpoly.position = new Vector3(0,100,0);
			_mediumpoly.position = new Vector3(0,0,0);
			_highpoly.position = new Vector3(0,100,0);
			_highShader.position = new Vector3(0,100,0);
		}
			
		if (GUILayout.Button("HIGH", GUILayout.Width(180),GUILayout.Height(50))){
			_type = "HIGH";
			_lowpoly.position = new Vector3(0,100,0);
			_mediumpoly.position = new Vector3(0,100,0);
			_highpoly.position = new Vector3(0,0,0);
			_highShader.position = new Vector3(0,100,0);
		}
		
		if (GUILayout.Button("REAL", GUILayout.Width(180),GUILayout.Height(50))){
			_type = "REAL";
			_highShader.position = new Vector3(0,0,0);
			_lowpoly.position = new Vector3(0,100,0);
			_mediumpoly.position = new Vector3(0,100,0);
			_highpoly.position = new Vector3(0,100,0);
		}
			
		// The label starts at half the screen width, and its size scales from a 1024 × 768
		// reference, so 200 × 200 becomes 400 × 400 on a 2048 × 1536 screen.
		GUI.Label(new Rect(Screen.width/2,  0, 200*Screen.width/1024f, 200*Screen.height/768f), string.Empty + _type, _stype);
	}
	
	
	// Update is called once per frame
	void Update () {
	
	}
	

}
