/*
 * Keeps an object's size proportional to the main camera's distance from its focus point, each
 * frame while its mesh is shown; an object named "key" is also moved along local z.
 */
using UnityEngine;

public class ScaleTool : MonoBehaviour {
	private NewCameraControl _cameraControl1;
	private float distance;

	private MeshRenderer mesh;

	//scale - distance ratio
	public float scaleTime = 0.2f;

	void Awake () {
	
	}

	// Use this for initialization
	void Start () {
		_cameraControl1 = GameObject.FindGameObjectWithTag("MainCamera").GetComponentInChildren<NewCameraControl> ();
		mesh = GetComponent<MeshRenderer> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (mesh.enabled) {
			distance = Vector3.Distance (_cameraControl1._focusPoint.position, _cameraControl1.transform.position);
			// Distance 10 with scaleTime 0.2 gives uniform scale 2.
			transform.localScale = new Vector3 (scaleTime * distance, scaleTime * distance, scaleTime * distance);

			if(transform.name == "key"){
				// z becomes distance minus 1.3: distance 10 gives 8.7.
				transform.localPosition = new Vector3 (transform.localPosition.x ,transform.localPosition.y, -1.3f + distance );
			}
		}
	}
}
