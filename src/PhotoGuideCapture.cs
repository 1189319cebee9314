/*
 * Takes guide screenshots from this camera, recolours them through pattern and table, and writes
 * them as PNG files. Start sets up an EdgeDetectColored component on the same object with the
 * inspector colours. The Capture button only sets captureMode, which the next Update consumes.
 * Previous and Next step camCtrl's angle by axisAngle or, in translation mode, mirror focusObj
 * across movingObj in x and pass control between camCtrl and moveCtrl. In capture-all mode, Update
 * grabs one viewTransforms preset per frame and moves the camera on to the next.
 */
using UnityEngine;

public class PhotoGuideCapture : MonoBehaviour {
	public Color backgroundColor;
	public Color insideColor;
	public Color outsideColor;
	public Color lineColor;
	public Shader shader;
	/// <summary>
	/// Selects which layout resource and output size CaptureWithDevicesDimension uses.
	/// </summary>
	enum deviceType{IPhone4, IPhone5};
	EdgeDetectColored edgeDetectionEffect;
	private bool captureMode = false;
	private bool captureAllMode = false;
	/// <summary>
	/// pattern and table are passed together to Convert2TextureRGBA32; table's second entry is
	/// addBackground_Color when addBackground is set and outsideColor otherwise.
	/// </summary>
	private Color[] pattern;
	private Color[] table;

	public float axisAngle = 90.0f;
	public bool addBackground = true;
	/// <summary>
	/// The rectangle and colour passed to AddBackgroundToTextures when addBackground is on and
	/// layouts are not used.
	/// </summary>
	public int addBackground_startX = 200;
	public int addBackground_startY = 200;
	public int addBackground_width = 1390;
	public int addBackground_height = 1040;
	public Color addBackground_Color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

	/// <summary>
	/// Indexed by viewIndex for file names; capture-all stops at this length, so viewTransforms
	/// needs at least ten entries.
	/// </summary>
	static string[] view_names = {
		"FRONT-LEFT-3", "LEFT-FRONT-SIDE", 
		"LEFT-RIGHT-SIDE", 
		"LEFT-RIGHT-3", "RIGHT-SIDE-Q", 
		"RIGHT-RIGHT-3", "RIGHT-RIGHT-SIDE", 
		"RIGHT-FRONT-SIDE", "FRONT-RIGHT-3", 
		"FRONT-SIDE-Q"
	};

	/// <summary>
	/// The output size for the two device layouts, used both to scale the layout texture and to
	/// size the capture.
	/// </summary>
	int IMAGEWIDTH_IP4 = 856;
	int IMAGEHEIGHT_IP4 = 640;
	int IMAGEWIDTH_IP5 = 990;
	int IMAGEHEIGHT_IP5 = 640;

	/// <summary>
	/// The folder under Resources from which CaptureWithLayouts loads every texture.
	/// </summary>
	string LAYOUT_PATH = "Layouts";
	public Transform[] viewTransforms;
	int viewIndex;
	public bool useLayout;

	// Use this for initialization
	void Start () {
		// The camera's own background colour replaces the inspector value before it is handed to
		// the effect.
		backgroundColor = camera.backgroundColor;
		pattern = new Color[]{new Color(1.0f,1.0f,1.0f,1.0f), new Color(0.0f,0.0f,0.0f,1.0f)};
		if (addBackground == true) {
			table = new Color[]{insideColor, addBackground_Color};
		}
		else {
			table = new Color[]{insideColor, outsideColor};
		}
		// edgeDetectionEffect is private and starts null, so the component is looked up by name
		// and added only if it is missing; only a newly added one gets sampleDistance 1.
		if (edgeDetectionEffect == null) {
			edgeDetectionEffect = (EdgeDetectColored)gameObject.GetComponent("EdgeDetectColored");
			if (edgeDetectionEffect == null) {
				edgeDetectionEffect = (EdgeDetectColored)gameObject.AddComponent("EdgeDetectColored");
				edgeDetectionEffect.sampleDistance = 1f;
			}
		}
		edgeDetectionEffect.shader = shader;
		edgeDetectionEffect.enabled = true;

		edgeDetectionEffect.backgroundColor = backgroundColor;
		edgeDetectionEffect.insideColor = insideColor;
		edgeDetectionEffect.outsideColor = outsideColor;
		edgeDetectionEffect.lineColor = lineColor;

		// Saved for the Reset button, which tweens movingObj back to this position.
		originPos = movingObj.position;
		if (useLayout) {
			layoutTex = null;
			Debug.Log (Camera.mainCamera.aspect);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Grabs the view the camera was moved to on the previous frame, then advances. ViewSuffix
		// is read inside the grab before viewIndex changes, so each file carries the name of the
		// view it shows.
		if (captureAllMode) {
			DoCaptureOneView();
			viewIndex++;
			if (viewIndex >= view_names.Length) {
				captureAllMode = false;
			}
			else {
				Transform trans = viewTransforms[viewIndex];
				transform.position = trans.position;
				transform.rotation = trans.rotation;
			}
		}
		// The flag is cleared right after one grab, so each Capture click writes one set of files.
		if (captureMode)
		{
			DoCaptureOneView();
			captureMode = false;		
		}
	}

	void TransformTo(Transform trans, float time) {
		iTween.RotateTo(gameObject, trans.rotation.eulerAngles, time);
		iTween.MoveTo(gameObject, iTween.Hash("position", trans.position,"time", time,"oncomplete","OnTranslateComplete"));
	}
	
	void OnTranslateComplete( ) {
	}

	/// <summary>
	/// Shifts angle by whole turns: 450 gives 90 and -90 gives 270. Positive inputs land in 0 up to
	/// but not including 360, while -360 gives 360.
	/// </summary>
	private float ConvertAngleIntoRange(float angle) {
		float sub = angle > 0.0f ? -360 : 360;
		 int result = (int) (Mathf.Abs(angle/360.0f));
		if (angle < 0)
			result++;
		angle += sub*result;
		return angle;
	}

	/// <summary>
	/// Walks multiples i of step upward from the wrapped angle and mirrors the angle about i once
	/// they are more than 15 degrees apart. With step 90, 30 mirrors about 90 to 150, and 90
	/// mirrors about 180 to 270.
	/// </summary>
	private float PreviousAngle(float angle, float step) {
		float wrap = ConvertAngleIntoRange(angle);
		for (float i = step; i <= 450.0f; i += step) {
			if (wrap <= i) {
				float sub = i - wrap;
				if (Mathf.Abs(sub) > 15.0f) {
					wrap = wrap + sub*2;
					break;
				}
			}
		}
		return wrap;
	}

	/// <summary>
	/// Walks multiples i of step upward from the wrapped angle and mirrors the angle about i - step
	/// once they are more than 15 degrees apart. With step 90, 30 mirrors about 0 to -30, and 100,
	/// being within 15 of 90, mirrors about 180 to 260.
	/// </summary>
	private float NextAngle(float angle, float step) {
		float wrap = ConvertAngleIntoRange(angle);
		for (float i = step; i <= 450.0f; i += step) {
			if (wrap <= i) {
				float sub = wrap - i + step;
				if (Mathf.Abs(sub) > 15.0f) {
					wrap = wrap - sub*2;
					break;
				}
			}
		}
		return wrap;
	}

	/// <summary>
	/// Mirrors p across origin in x when p lies to its left: origin x 0 and p x -2 give 2.
	/// Otherwise p comes back unchanged, which OnGUI reads as nothing left to translate.
	/// </summary>
	private Vector3 NextTranslation(Vector3 origin, Vector3 p) {
		Vector3 newP = p;
		Vector3 sub = p - origin;
		if (sub.x < 0) {
			newP.x += Mathf.Abs(sub.x)*2;
		}
		return newP;
	}

	/// <summary>
	/// The counterpart of NextTranslation, mirroring points that lie to the right of origin.
	/// </summary>
	private Vector3 PreviousTranslation(Vector3 origin, Vector3 p) {
		Vector3 newP = p;
		Vector3 sub = p - origin;
		if (sub.x > 0) {
			newP.x -= Mathf.Abs(sub.x)*2;
		}	
		return newP;
	}

	public bool isTranslating;
	public TestMoveControl moveCtrl;
	public CameraControl camCtrl;
	public Transform movingObj;
	public Transform focusObj;
	private Vector3 originPos;

	public Font font;
	void OnGUI() {
		int buttonWidth = 100;
		int buttonHeight = 25;
		Rect isTranslateButtonRect = new Rect(Screen.width - buttonWidth - 10, 110,
		                                       buttonWidth, buttonHeight);
		bool val = GUI.Toggle(isTranslateButtonRect, isTranslating, "Translation");
		if (val != isTranslating) {
			isTranslating = val;
		}

		if (GUI.Button(new Rect(Screen.width - buttonWidth - 10, 80,
		                       buttonWidth, buttonHeight), "Reset")) {
			// Reset returns movingObj to its position at Start and zeroes camCtrl's x and y.
			iTween.MoveTo(movingObj.gameObject, originPos, 1.0f);
			camCtrl.x = 0;
			camCtrl.y = 0;
		}

		//previous and next buttons
		int horButtonWidth = 100;
		int horButtonHeigth = 100;
		int startY = Screen.height - horButtonHeigth;
		if (GUI.Button(new Rect(0, startY,
		                        horButtonWidth, horButtonHeigth), "Previous")) {
			if (isTranslating) {
				Vector3 pos = PreviousTranslation(movingObj.position, focusObj.position);
				// An unchanged x means focusObj is already on the far side, so the camera rotates
				// instead; camCtrl takes over from moveCtrl until OnRotateComplete hands control
				// back.
				if (pos.x == focusObj.position.x) {
					camCtrl.enabled = true;
					moveCtrl.enabled = false;
					camCtrl.RotateTo(PreviousAngle(camCtrl.x, axisAngle), gameObject, "OnRotateComplete");
				}
				else {
					iTween.MoveTo(focusObj.gameObject,
					              pos, 1.0f);
				}
			}
			else {
				// Outside translation mode, the new angle is assigned directly instead of being
				// animated.
				camCtrl.x = PreviousAngle(camCtrl.x, axisAngle);
			}
		}

		if (GUI.Button(new Rect(Screen.width - horButtonWidth, startY,
		                        horButtonWidth, horButtonHeigth), "Next")) {
			if (isTranslating) {
				Vector3 pos = NextTranslation(movingObj.position, focusObj.position);
				if (pos.x == focusObj.position.x) {
					camCtrl.enabled = true;
					moveCtrl.enabled = false;
					camCtrl.RotateTo(NextAngle(camCtrl.x, axisAngle), gameObject, "OnRotateComplete");
				}
				else {
					iTween.MoveTo(focusObj.gameObject,
					              pos, 1.0f);
				}
			}
			else {
				camCtrl.x = NextAngle(camCtrl.x, axisAngle);
			}
		}

		Rect captureButtonRect = new Rect(Screen.width/2 - buttonWidth - 5,
		                                  Screen.height - 10 - buttonHeight,
		                                  buttonWidth, buttonHeight);

		if (GUI.Button(captureButtonRect, "Capture")) {
			OnCapture();
		}
	}
	
	/// <summary>
	/// Named as the callback in camCtrl.RotateTo; in translation mode it returns control to
	/// moveCtrl.
	/// </summary>
	private void OnRotateComplete() {
		if (isTranslating) {
			camCtrl.enabled = false;
			moveCtrl.enabled = true;
		}
	}
	
	// Each run starts again from the first preset.
	void OnCaptureAll() {
		viewIndex = 0;
		transform.position = viewTransforms[0].position;
		transform.rotation = viewTransforms[0].rotation;
		captureAllMode = true;
	}

	// In capture-all mode each file also names its view, so the views do not overwrite each other.
	string ViewSuffix() {
		return captureAllMode ? "_" + view_names[viewIndex] : "";
	}

	void OnCapture() {
		captureMode = true;
	}

	Texture2D layoutTex;

	/// <summary>
	/// Each intermediate texture is destroyed once the next one is built from it. Without layouts,
	/// the file name is movingObj's name plus the view suffix, so repeated single captures of the
	/// same object overwrite each other.
	/// </summary>
	void DoCaptureOneView() {
		if (useLayout) {
			CaptureWithLayouts();
		}
		else {
			Texture2D image = TextureUtils.CaptureScreenShot(1);
			Texture2D underTexture = TextureUtils.Convert2TextureRGBA32(image, pattern, table);
			Destroy(image);
			if (addBackground) {
				Texture2D converted = underTexture;
				underTexture = TextureUtils.AddBackgroundToTextures(addBackground_startX, addBackground_startY,
				                                                         addBackground_width, addBackground_height,
				                                                         addBackground_Color, underTexture);
				Destroy(converted);
			}
			TextureUtils.SaveTextureToFile(movingObj.name + ViewSuffix() + ".png", underTexture);
			Destroy(underTexture);
		}
	}

	/// <summary>
	/// Scales the layout resource to the device size, grabs the camera at that size, then combines
	/// and recolours the result; a missing resource writes nothing.
	/// </summary>
	void CaptureWithDevicesDimension(deviceType type) {
		switch (type) {
		case deviceType.IPhone4:
			layoutTex = Resources.Load("layout_4GS") as Texture2D;
			if (layoutTex != null) {
				layoutTex = TextureUtils.ScaleTexture(layoutTex, IMAGEWIDTH_IP4, IMAGEHEIGHT_IP4);
				Texture2D image = TextureUtils.CaptureScreenShot(IMAGEWIDTH_IP4, IMAGEHEIGHT_IP4, camera);
				Texture2D combinedTex = TextureUtils.CombineTextures(image, layoutTex);
				combinedTex = TextureUtils.Convert2TextureRGBA32(combinedTex, pattern, table);
				string fileName = "screen_shot_" + view_names[viewIndex] + "_ip4.png";
				TextureUtils.SaveTextureToFile(fileName, combinedTex);
			}
			break;
		case deviceType.IPhone5:
			layoutTex = Resources.Load("layout_5") as Texture2D;
			if (layoutTex != null) {
				layoutTex = TextureUtils.ScaleTexture(layoutTex, IMAGEWIDTH_IP5, IMAGEHEIGHT_IP5);
				Texture2D image = TextureUtils.CaptureScreenShot(IMAGEWIDTH_IP5, IMAGEHEIGHT_IP5, camera);
				Texture2D combinedTex = TextureUtils.CombineTextures(image, layoutTex);
				combinedTex = TextureUtils.Convert2TextureRGBA32(combinedTex, pattern, table);
				string fileName = "screen_shot_" + view_names[viewIndex] + "_ip5.png";
				TextureUtils.SaveTextureToFile(fileName, combinedTex);
			}
			break;
		default:
			break;
		}
	}

	void CaptureWithLayouts() {
		// Writes one file per texture in the layouts folder, each grabbed at that texture's size
		// and named after it.
		Object[] textures = Resources.LoadAll(LAYOUT_PATH, typeof(Texture2D));
		for (int i = 0; i < textures.Length; i++) {
			Texture2D layoutTexture = textures[i] as Texture2D;
			Texture2D image = TextureUtils.CaptureScreenShot(layoutTexture.width, layoutTexture.height, camera);
			Texture2D captureTex = TextureUtils.CombineTextures(image, layoutTexture);
			captureTex = TextureUtils.Convert2TextureRGBA32(captureTex, pattern, table);
			string fileName =  movingObj.name + "_" + layoutTexture.name + ViewSuffix() + ".png";
			TextureUtils.SaveTextureToFile(fileName, captureTex);
		}
	}
}
