/*
 * Builds one composite image per camera view from screen grabs taken on successive frames. The
 * Capture button calls OnCaptureLowerParts, which collects the parts of every object tagged
 * CarParts, moves the first eight in CarLowPartComparer order into lowParts and leaves every part
 * shown, with partCount set to one. Update then takes one grab as the base of finalScreenShot and
 * hides every part. It shows the lower parts one per frame, recolouring each grab and drawing it
 * over the base. After the last lower part it restores all parts, recolours the composite and
 * saves it under the view name picked with the view buttons.
 */
using UnityEngine;
using System.Collections;

public class CarPartCapture : MonoBehaviour {
	/// <summary>
	/// Set by the Capture button and cleared by Update once the composite is saved; while it is
	/// true, every Update takes one screen grab.
	/// </summary>
	private bool captureMode = false;
	/// <summary>
	/// False during the first grab of a capture run, and true while the lower parts are grabbed one
	/// at a time.
	/// </summary>
	private bool drawLowerParts = false;
	public GameObject[] carParts;
	private float startTime;
	/// <summary>
	/// Counts the grabs taken in the current phase; the phase ends when it reaches partCount, which
	/// is one for the first phase and lowParts.Count for the second.
	/// </summary>
	private int partIndex;
	private int partCount;
	/// <summary>
	/// Both lists are rebuilt on every capture; lowParts holds the eight parts split off by
	/// OnCaptureLowerParts and farParts holds the rest.
	/// </summary>
	private ArrayList farParts;
	private ArrayList lowParts;

	/// <summary>
	/// Starts a run as the first grab, later grabs are drawn onto it, and it is set to null after
	/// saving.
	/// </summary>
	Texture2D finalScreenShot;

	public GameObject[] lastObjects;
	public bool drawLastObject = false;
	public int lastObjectId = 0;

	static Color whiteTransparent = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	static Color background = new Color(0.0f, 0.0f, 0.0f, 0.2f);
	static Color wheelColor = new Color(1.0f, 0.5f, 1.0f, 0.2f);

	public EdgeDetectEffectNormals effect;

	/// <summary>
	/// The first grab is recoloured with findColors and replaceColors1, the lower-part grabs with
	/// findColors and replaceColors2, and the finished composite with findColorsFinal and
	/// replaceColorsFinal.
	/// </summary>
	static Color[] findColors;
	static Color[] findColorsFinal;
	static Color[] replaceColors1;
	static Color[] replaceColors2;
	static Color[] replaceColorsFinal;

	/// <summary>
	/// Update switches this to replaceColors2 when the lower phase starts; the first grab of a run
	/// passes replaceColors1 directly.
	/// </summary>
	Color[] replaceColors;

	/// <summary>
	/// OnGUI indexes this with the same i as viewTransforms, and saving indexes it with viewIndex,
	/// so viewTransforms needs at most ten entries.
	/// </summary>
	static string[] view_names = {
		"FL3", "LFS", "LRS", "LR3", "RSQ",
		"RR3", "RRS", "RFS", "FR3", "FSQ"
	};
	public Transform[] viewTransforms;
	int viewIndex;
	public Transform target;
	void Start () {
		// carParts is filled only here, so the CarParts tags must be in place before Start runs.
		carParts = GameObject.FindGameObjectsWithTag("CarParts");
		findColors = new Color[] {Color.white, Color.red};
		findColorsFinal = new Color[] {whiteTransparent, Color.white};

		replaceColors1 = new Color[] {whiteTransparent, Color.white};
		replaceColors2 = new Color[] {whiteTransparent, wheelColor};
		replaceColorsFinal = new Color[] {background, whiteTransparent};

		replaceColors = replaceColors1;

		Debug.Log("worldToCameraMatrix:" + camera.worldToCameraMatrix);
		Matrix4x4 m = camera.worldToCameraMatrix.inverse;
		Debug.Log("inverse:" + m);
		Debug.Log("cameraToWorldMatrix:" + camera.cameraToWorldMatrix);
	}

	void TransformTo(Transform trans, float time) {
		// Rotation and position are animated over the same time; the move names
		// OnTranslateComplete as its completion callback, which is why that empty method exists.
		iTween.RotateTo(gameObject, trans.rotation.eulerAngles, time);
		iTween.MoveTo(gameObject, iTween.Hash("position", trans.position,"time", time,"oncomplete","OnTranslateComplete"));
	}

	void OnTranslateComplete( ) {
	}

	// Update is called once per frame
	void Update () {
		if (captureMode) {
			Texture2D screenShot = TextureUtils.CaptureScreenShot(1);

			// The first grab of a run becomes finalScreenShot because every later grab is drawn
			// onto it by reference.
			if (drawLowerParts == false && partIndex == 0 ) {
				finalScreenShot = TextureUtils.Convert2TextureRGBA32(screenShot, findColors, replaceColors1);
			}
			else {
				Texture2D textureCar = TextureUtils.Convert2TextureRGBA32(screenShot, findColors, replaceColors);
				TextureUtils.DrawTexture(ref finalScreenShot, textureCar);
			}
			partIndex++;

			// Trace with eight lower parts: the first phase ends after one grab because partCount
			// is 1, and the second phase ends after the eighth grab.
			if (partIndex >= partCount) {
				if (drawLowerParts) {
					// All parts are shown again and the edge effect is switched off, so the scene
					// returns to its normal state once the file is written.
					EnableAllParts(lowParts, true);
					EnableAllParts(farParts, true);
					captureMode = false;
					TextureUtils.ReplaceColor(finalScreenShot, findColorsFinal, replaceColorsFinal);
					TextureUtils.SaveTextureToFile("screen_shot_" + view_names[viewIndex] + ".png", finalScreenShot);
					finalScreenShot = null;
					effect.enabled = false;
				}
				else {// start capture lower parts
					// Hiding both groups before showing lowParts[0] leaves exactly one part
					// visible for the next grab; sampleDist drops from 3 to 1 for these grabs.
					EnableAllParts(lowParts, false);
					EnableAllParts(farParts, false);
					partIndex = 0;
					partCount = lowParts.Count;
					EnablePart(lowParts, partIndex, true);
					drawLowerParts = true;
					replaceColors = replaceColors2;
					effect.sampleDist = 1.0f;
				}
			}
			else {
				if (drawLowerParts) {
					// partIndex has already been incremented, so partIndex - 1 is the part that
					// was just grabbed.
					EnablePart(lowParts, partIndex - 1, false);
					EnablePart(lowParts, partIndex, true);
				}
				else {
					EnablePart(farParts, partIndex - 1, false);
					EnablePart(farParts, partIndex, true);
				}
			}


		}
	}

	/// <summary>
	/// Casts each entry to CarPart, so a list holding anything else throws InvalidCastException.
	/// </summary>
	private void EnableAllParts(ArrayList parts, bool enable) {
		for (int i = 0; i < parts.Count; i++) {
			CarPart part = (CarPart)parts[i];
			part.Active = enable;			
		}
	}

	/// <summary>
	/// index must lie in 0..Count-1; otherwise ArrayList throws ArgumentOutOfRangeException.
	/// </summary>
	private void EnablePart(ArrayList parts, int index, bool enable) {
		CarPart part = (CarPart)parts[index];
		part.Active = enable;
	}

	void OnGUI() {
		Vector3 p = camera.WorldToScreenPoint(target.position);
		int buttonWidth = 100;
		int buttonHeight = 25;
		// The button sits centred, 10 pixels above the bottom edge, and is drawn only while no run
		// is active, so a run cannot be restarted midway.
		Rect captureButtonRect = new Rect((Screen.width - buttonWidth)/2, Screen.height - 10 - buttonHeight,
		                                  buttonWidth, buttonHeight);
		if (captureMode == false) {
			if (GUI.Button(captureButtonRect, "Capture")) {
				captureMode = true;
				partIndex = 0;
				startTime = Time.time;
				OnCaptureLowerParts();
				// Runs after OnCaptureLowerParts because it reads the farParts list that call has
				// just rebuilt.
				CalculateBoundingBox();
			}
		}

		int horMargin = 10;
		// Splits the width minus the 10-pixel margins evenly; at a width of 1024 with ten views,
		// each slot is 100 pixels and each button 90.
		int unitLength = (Screen.width - horMargin*2)/viewTransforms.Length;
		for (int i = 0; i < viewTransforms.Length; i++) {
			Rect viewButtonRect =  new Rect(horMargin + i*unitLength, 10,
			                                unitLength - 10, buttonHeight);
			if (GUI.Button(viewButtonRect, view_names[i])) {
				viewIndex = i;
				TransformTo(viewTransforms[i], 1.0f);
			}
		}
	}

	/// <summary>
	/// Gathers every part of every tagged object, sorts them with CarPartComparer and leaves only
	/// the first visible, with partCount matching the list length.
	/// </summary>
	void OnCaptureDetail() {
		effect.enabled = true;
		Vector3 cameraPos = Camera.main.transform.position;
		partCount = carParts.Length;
		CarPartComparer comparer = new CarPartComparer();

		farParts = new ArrayList();
		for (int i = 0; i < partCount; i++) {
			ArrayList parts = CarPart.GetCarParts(carParts[i], cameraPos);
			farParts.AddRange(parts);
		}
		
		partCount = farParts.Count;
		farParts.Sort(comparer);
		
		EnableAllParts(farParts, false);
		EnablePart (farParts, 0, true);
	}
	void CalculateBoundingBox() {
		// An empty or never-built farParts leaves nothing to measure.
		if (farParts == null || farParts.Count < 1) {
			return;
		}
		Box box = ((CarPart)farParts[0]).bound;
		for (int i = 1; i < farParts.Count; i++) {
			CarPart part = (CarPart)farParts[i];
			// The + operator yields the union, so box ends as the smallest box that encloses every
			// part's bound.
			box = box + part.bound;
		}

		Vector3[] corners = box.GetCorners();
		Vector3[] screenPoints = new Vector3[corners.Length];
		Debug.Log("WorldToScreenPoint");
		Vector3 min = new Vector3();
		Vector3 max = new Vector3();
		bool first = true;
		Matrix4x4 m = (camera.projectionMatrix * camera.worldToCameraMatrix).inverse;
		for (int i = 0; i < corners.Length; i++) {
			Vector3 vertex = corners[i];
			screenPoints[i] = camera.WorldToScreenPoint(vertex);
			Vector3 p = m.MultiplyPoint3x4((vertex));
			Debug.Log("World:" + vertex + " => Screen: " + screenPoints[i] + "; multiply: " + p);
			// The first projected corner seeds both min and max; later corners can only widen them
			// in x and y.
			if (first) {
				min = max = screenPoints[i];
				first = false;
			}
			else {
				if (min.x > screenPoints[i].x)
					min.x = screenPoints[i].x;
				if (max.x < screenPoints[i].x)
					max.x = screenPoints[i].x;
				if (min.y > screenPoints[i].y)
					min.y = screenPoints[i].y;
				if (max.y < screenPoints[i].y)
					max.y = screenPoints[i].y;
			}
		}

		Rect screenRect = new Rect(min.x, min.y, max.x - min.x,
		                           max.y - min.y);
	}


	void OnCaptureLowerParts() {
		effect.enabled = true;
		Vector3 cameraPos = Camera.main.transform.position;
		// partCount first holds the number of tagged objects for the gathering loop and is set to
		// one at the end.
		partCount = carParts.Length;

		farParts = new ArrayList();
		for (int i = 0; i < partCount; i++) {
			ArrayList parts = CarPart.GetCarParts(carParts[i], cameraPos);
			farParts.AddRange(parts);
		}
		
		CarPartComparer comparer = new CarPartComparer();
		CarLowPartComparer lowComparer = new CarLowPartComparer();
		farParts.Sort(lowComparer);

		lowParts = new ArrayList();
		// At least eight parts are needed; with fewer, the indexing below throws
		// ArgumentOutOfRangeException.
		int numLowParts = 8;
		for (int i = 0; i < numLowParts ; i++) {
			CarPart part = (CarPart) farParts[i];
			lowParts.Add(part);
			Debug.Log("Low part: " + part.gameObject.name);
		}
		
		// Removing the same eight entries keeps the two groups disjoint, so no part appears in
		// both.
		farParts.RemoveRange(0, numLowParts);

		lowParts.Sort(comparer);
		farParts.Sort(comparer);

		EnableAllParts(lowParts, true);
		EnableAllParts(farParts, true);

		// One grab with everything visible forms the base image before Update moves on to the
		// lower parts.
		partCount = 1;
		drawLowerParts = false;
		effect.sampleDist = 3.0f;
	}

	/// <summary>
	/// Takes one CarPart per tagged object through GetCarPart. When drawLowerParts is already true,
	/// the first four in CarLowPartComparer order become lowParts, which needs at least four
	/// objects. Otherwise every part goes to farParts, and only the first part of the active group
	/// is left visible.
	/// </summary>
	void OnCapture() {
		effect.enabled = true;
		Vector3 cameraPos =	Camera.main.transform.position;
		partCount = carParts.Length;
		CarPart[] parts = new CarPart[partCount];
		for (int i = 0; i < partCount; i++) {
			parts[i] = CarPart.GetCarPart(carParts[i], cameraPos);
		}
		
		CarPartComparer comparer = new CarPartComparer();

		farParts = new ArrayList();
		if (drawLowerParts) {
			CarLowPartComparer lowComparer = new CarLowPartComparer();
			System.Array.Sort(parts, lowComparer);

			lowParts = new ArrayList();
			for (int i = 0; i < 4 ; i++) {
				lowParts.Add(parts[i]);
			}

			for (int i = 4; i < partCount; i++) {
				farParts.Add(parts[i]);
			}

			lowParts.Sort(comparer);
			farParts.Sort(comparer);

			EnableAllParts(lowParts, false);
			EnableAllParts(farParts, false);

			EnablePart (lowParts, 0, true);

			partCount = lowParts.Count;
		}
		else {
			for (int i = 0; i < partCount; i++) {
				farParts.Add(parts[i]);
			}

			partCount = farParts.Count;
			farParts.Sort(comparer);

			EnableAllParts(farParts, false);
			EnablePart (farParts, 0, true);
		}
	}
}
