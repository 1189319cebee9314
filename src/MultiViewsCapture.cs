/*
 * Captures eight still images of a target object from four preset camera poses, one image per
 * rendered frame, using the render callbacks Unity calls on the camera this component is attached
 * to. DoCaptureWithGameObject arms a run: it stores the size, path and callbacks, swaps the
 * "MainLight"-tagged light for virtualLight, and hands the object to the selection rig.
 * OnPreRender then moves virtualCam to the pose for the current index, and OnPostRender saves that
 * frame and advances the index. At the halfway point the heatmap-enable callback runs, so the last
 * four images repeat the poses with heatmaps on. After the last image the lights are restored and
 * the done callback receives the saved paths.
 */
using UnityEngine;

public class MultiViewsCapture : MonoBehaviour {  
	public delegate void CallBack();
	public delegate void CallBackWithParam(object o);
	public GameObject carObj;
	public Camera virtualCam;
	public Transform[] viewTransforms;
	/// <summary>
	/// Runs from 0 to 8; the value 8 marks the frame on which the run is finished rather than
	/// captured.
	/// </summary>
	int viewIndex = 0;
	public bool enableCapture = false;
	bool continueCapture = false;
	int imageWidth;
	int imageHeight;
	string filePath;
	Vector3 backupcamPos;
	Quaternion backupcamRot;
	CallBack enableHeatMapFunc;
	CallBack disableHeatMapFunc;
	CallBackWithParam _doneCallBack;
	static Color whiteTransparent = new Color (1, 1, 1, 0);
	static Color background = new Color (0, 0, 0, 0.2f);
	static Color[] findColorsFinal;
	static Color[] replaceColorsFinal;
	public Light virtualLight;
	private static MultiViewsCapture _shareInstance;
	private System.Collections.ArrayList outPutFileNames;
	public MyMultiSelection _multiSelection;
	float _cameraDepthBackUp;
	Vector3 _cameraPositionBackUp;
	float _cameraFarPlaneBackUp;
	/// <summary>
	/// Returns null until Start has run on some instance; the last instance to start wins.
	/// </summary>
	static public MultiViewsCapture share() {
		return _shareInstance;	
	}

	void Start() { 
		_shareInstance = this;
		findColorsFinal = new Color[]{
									   whiteTransparent,
									   Color.white
		};
		replaceColorsFinal = new Color[]{
										background,
										whiteTransparent
		};
		// DoCaptureWithGameObject clears this list, so it throws if called before Start.
		outPutFileNames = new System.Collections.ArrayList ();
		virtualCam.Render ();
	}

	/// <summary>
	/// The first half is plain and the second half is heatmap, with corners in the same order, so
	/// viewIndex % 4 picks the pose; for example, index 5 uses viewTransforms[1] and saves
	/// "screen_shot_RT_heatmap.jpeg".
	/// </summary>
	static string[] view_names = new string[]{"screen_shot_LT.jpeg", "screen_shot_RT.jpeg", "screen_shot_RB.jpeg", "screen_shot_LB.jpeg", 
																				"screen_shot_LT_heatmap.jpeg", "screen_shot_RT_heatmap.jpeg", "screen_shot_RB_heatmap.jpeg", "screen_shot_LB_heatmap.jpeg",};
	void OnPreRender(){
		if (enableCapture) {
			// At index 4 (8 / 2) the heatmap is switched on before the camera is placed, so the
			// first heatmap frame already shows it.
			if (viewIndex == view_names.Length / 2 && enableHeatMapFunc != null) {
				enableHeatMapFunc ();
			}
			if(viewIndex < view_names.Length){
				Transform tr = viewTransforms[viewIndex % 4];
				virtualCam.transform.position = tr.position;
				virtualCam.transform.rotation = tr.rotation;
			}
		}
	}

	void OnPostRender(){
		if (enableCapture) {
			// This teardown runs on the render after the eighth save, so a run takes nine rendered
			// frames.
			if (viewIndex >= view_names.Length){
				enableCapture = false;
				viewIndex = 0;
				if(disableHeatMapFunc != null){
					disableHeatMapFunc();
				}
				transform.localScale = new Vector3(1, 1, 1);
				GameObject mainLightObj = GameObject.FindGameObjectWithTag("MainLight");
				mainLightObj.light.enabled = true;  
				virtualLight.enabled = false;
				// The callback gets the live list, which is emptied as soon as it returns, so a
				// receiver must copy the names during the call.
				if(_doneCallBack != null){
					_doneCallBack(outPutFileNames);
					outPutFileNames.Clear();
					System.GC.Collect();
					System.GC.WaitForPendingFinalizers();
				}
				return;
			}
			// The texture is destroyed right after saving so that eight full-size captures do not
			// pile up in memory.
			Texture2D texture = TextureUtils.CaptureScreenShot(imageWidth, imageHeight,virtualCam);
			TextureUtils.SaveTextureToFile(filePath + view_names[viewIndex], texture);
			outPutFileNames.Add(filePath + view_names[viewIndex]);
			DestroyImmediate(texture, true);
			Resources.UnloadUnusedAssets(); 
			System.GC.Collect ();  
			viewIndex++;
		}
	}

	public void restoreBackupMainCamera(){
		SceneManager.share.FakeQuit (false);
	}


	public void backupMainCamera(){
	}



	public void changeStateMainCamera() {
	}


	/// <summary>
	/// The returned array holds bare file names; each file is written to path + name, so "out/"
	/// gives "out/screen_shot_LT.jpeg". The path therefore needs its trailing separator, and
	/// capture begins on the next render.
	/// </summary>
	public string[] DoCaptureWithGameObject(int imgWidth, int imgHeight, GameObject carObject, string path, CallBack enableHMFuncName, CallBack disableHMFuncName, CallBackWithParam doneCallback) { 
		Debug.Log("screen size " + imgWidth + " - " + imgHeight); 
		outPutFileNames.Clear ();
		_doneCallBack = doneCallback;
		enableCapture = true;
		carObj = carObject;
		imageWidth = imgWidth; 
		imageHeight = imgHeight;
		filePath = path;
		enableHeatMapFunc = enableHMFuncName;
		disableHeatMapFunc = disableHMFuncName;
		// Setting the target makes the selection rig refit itself around the new object.
		_multiSelection.TargetPoint = carObj; 
		GameObject mainLightObj = GameObject.FindGameObjectWithTag("MainLight");
		mainLightObj.light.enabled = false;  
		virtualLight.enabled = true;
		return view_names;
	}
} 
