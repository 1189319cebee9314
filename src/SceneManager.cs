using UnityEngine;
using System.Collections;

/// <summary>
/// Scene controller on the manager object (beside HeatMap, StatisticDamage and DeformCar): holds
/// the car, its damage levels and the main buttons.
/// </summary>
public class SceneManager : MonoBehaviour {
	public static SceneManager share;
	public GameObject _car;
	// Part name -> Hashtable of vertex index -> level 0..3.
	public Hashtable _hashLevel = new Hashtable();
	public Texture2D carTexture;
	public bool _isLightDeform;
	public bool _isOpeningHelp;
	public PaintMode _paintMode;
	public GameObject _severityBut, _helpBut, _dentBut, _ScratchBut, _redoBut, _undoBut, _resetBut;

	void Awake(){
		share = this;
	}

	// Use this for initialization
	void Start () {
		_car = GameObject.FindGameObjectWithTag("Car");
		if(_car != null){
			// An empty level table for every part with a mesh, as Scratch and StatisticDamage
			// expect one for each part.
			foreach(MeshFilter mf in _car.GetComponentsInChildren<MeshFilter>(true)){
				_hashLevel[mf.gameObject.name] = new Hashtable();
			}
			// Must run before either heat-map load.
			GetComponent<HeatMap>().initCar(_car);
		}
		// Starts the intro orbit; it hands over to CameraControl when it ends.
		if(TestRotateCamera.share != null)
			TestRotateCamera.share.isPlaying = true;
	}

	public void ToogleSlider(GameObject but, bool show){
		if(but != null)
			but.SetActive(show);
	}

	public void enableAllButtons(bool enable){
		foreach(GameObject but in new GameObject[]{_helpBut, _dentBut, _ScratchBut, _redoBut, _undoBut, _resetBut})
			ToogleSlider(but, enable);
	}

	public void EventTouchEnable(){
		EventTouch.share().enabled = true;
	}

	/// <summary>
	/// Stands the scene down without quitting: the main camera stops rendering, or renders again
	/// when quit is false. Found by tag, since Camera.main skips a disabled camera.
	/// </summary>
	public void FakeQuit(bool quit){
		GameObject cam = GameObject.FindGameObjectWithTag("MainCamera");
		if(cam != null)
			cam.camera.enabled = !quit;
	}

	/// <summary>
	/// Marks the selected colour button (its child "Selected" active) and unmarks the others; null
	/// unmarks all.
	/// </summary>
	public void toggleAllColorButtons(GameObject selected){
		foreach(GameObject but in _paintMode._colorButtons){
			if(but == null)
				continue;
			Transform mark = but.transform.FindChild("Selected");
			if(mark != null)
				mark.gameObject.SetActive(but == selected);
		}
	}
}
