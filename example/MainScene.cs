// The start: does the host's part of the engine, building the viewer's main scene in code
// (engine scene files are not written) and running its frames on the engine stand-in.
using System.Collections.Generic;
using UnityEngine;

public static class MainScene
{
	/// <summary>
	/// One button per tag is made under ColorSelection and given that tag. Each has a hidden
	/// "Selected" child, which SceneManager.toggleAllColorButtons switches on for the chosen button
	/// only.
	/// </summary>
	static readonly string[] colorTags = {"whiteColor", "redColor", "orangeColor", "yellowColor", "greenColor",
		"blueColor", "purpleColor", "blackColor", "photoColor"};
	/// <summary>
	/// These become the atlas's sprite names, so UIAtlas.GetSprite returns a sprite for exactly
	/// these ten names and null for any other.
	/// </summary>
	static readonly string[] gradients = {"gradient-white", "gradient-black", "gradient-red", "gradient-blue",
		"gradient-green", "gradient-yellow", "gradient-orange", "gradient-purple", "gradient-custom", "gradient-under"};

	/// <summary>
	/// Builds the main scene as the Inspector would have it: objects built inactive, wired, then
	/// activated, the camera before the manager so the manager's Start runs after the camera's.
	/// </summary>
	public static void Build()
	{
		// Tagged "Car" so SceneManager.Start can find it with FindGameObjectWithTag. It stays
		// active from the start, which that search needs, since it only sees objects active in the
		// hierarchy.
		GameObject car = Node("Car", null);
		car.tag = "Car";
		Transform body = Node("Body", car.transform).transform;
		Part("hood_DaS", body, "paint_body", new Vector3(0, 0.25f, -0.5f), new Vector2(2, 1));
		Part("grille_D", body, "grid_black", new Vector3(0, -0.5f, -0.5f), new Vector2(1.2f, 0.4f));
		Transform glass = Node("Glass", car.transform).transform;
		Part("window_DTaSI", glass, "windowglass", new Vector3(0, 1.1f, 0), new Vector2(1.6f, 0.6f));
		GameObject lamp = Part("lamp_DTaSI", glass, "lightglass", new Vector3(1.2f, -0.3f, -0.5f), new Vector2(0.4f, 0.3f));
		// lamp_bulb has no MeshFilter, so SceneManager.Start gives it no level table, unlike the
		// four parts built with Part.
		Node("lamp_bulb", lamp.transform);
		// A single texture instance, given to both StatisticDamage and SceneManager further down,
		// so both see the same pixels.
		Texture2D carTexture = new Texture2D(64, 64);

		GameObject focus = Node("FocusPoint", null);
		// The camera is a child of this pivot, so it is inactive in the hierarchy too. Each script
		// added below skips Awake and OnEnable until the pivot is activated, which lets the fields
		// set here be in place first.
		focus.SetActive(false);
		// The camera sits 5 units behind the pivot along -z, so turning the pivot swings the
		// camera around it.
		GameObject cam = Node("Main Camera", focus.transform);
		// The tag lets Camera.main and SceneManager.FakeQuit find this camera.
		cam.tag = "MainCamera";
		cam.transform.localPosition = new Vector3(0, 0, -5);
		cam.AddComponent<Camera>();
		CameraControl control = cam.AddComponent<CameraControl>();
		// Left disabled so it does not turn the pivot while the intro does. The intro, which is
		// handed this control just below, gives the pivot over to it when it ends.
		control.enabled = false;
		control._focusPoint = focus.transform;
		control.minZoom = 1.8f;
		control.maxZoom = 8;
		control.yMinLimit = -20;
		control.yMaxLimit = 80;
		// The intro turns the pivot that CameraControl turns, so CameraControl takes its angles over.
		TestRotateCamera intro = focus.AddComponent<TestRotateCamera>();
		intro.cameraControl = control;
		intro._PosList = new GameObject[0];
		PaintMode paint = cam.AddComponent<PaintMode>();
		paint.paintFromNative = true;
		cam.AddComponent<Scratch>();
		// The multi-view capture: renders the virtual camera at each of the rig's four view points.
		MultiViewsCapture capture = cam.AddComponent<MultiViewsCapture>();
		capture.virtualCam = Node("VirtualCamera", null).AddComponent<Camera>();
		// The per-frame pass (Camera.RenderAll) skips disabled cameras, so this one draws nothing
		// on its own. Calling its Render directly still works, because Render does not check
		// enabled.
		capture.virtualCam.enabled = false;
		capture.virtualLight = Node("VirtualLight", null).AddComponent<Light>();
		capture.virtualLight.enabled = false;
		MyMultiSelection rig = Node("CaptureRig", null).AddComponent<MyMultiSelection>();
		rig._targetPoint1 = Node("AimPoint1", rig.transform);
		rig._targetPoint2 = Node("AimPoint2", rig.transform);
		capture.viewTransforms = new Transform[4];
		for (int i = 0; i < 4; i++) {
			GameObject view = Node("ViewPoint" + i, rig.transform);
			// The four view points sit at the rig's corners, 2 units up: i 0 gives (-3, 2, -3), 1
			// gives (-3, 2, 3), 2 gives (3, 2, -3), 3 gives (3, 2, 3).
			view.transform.localPosition = new Vector3(i < 2 ? -3 : 3, 2, i % 2 == 0 ? -3 : 3);
			// rig._gos and capture.viewTransforms hold the same view points in the same order, so
			// index i means the same point in both.
			rig._gos.Add(view);
			capture.viewTransforms[i] = view.transform;
		}
		capture._multiSelection = rig;

		GameObject ui = Node("UI", null);
		UIAtlas atlas = Node("Atlas", ui.transform).AddComponent<UIAtlas>();
		atlas.spriteNames = new List<string>(gradients);
		paint._colorSelection = Node("ColorSelection", ui.transform);
		paint._colorSelection_15 = Hidden("ColorSelection_15", ui.transform);
		paint._colorSelection_16 = Hidden("ColorSelection_16", ui.transform);
		paint._colorSelection_17 = Hidden("ColorSelection_17", ui.transform);
		paint._brightnessSlider_15 = Slider("BrightnessSlider_15", ui.transform, atlas, cam);
		paint._brightnessSlider_16 = Slider("BrightnessSlider_16", ui.transform, atlas, cam);
		paint._brightnessSlider_17 = Slider("BrightnessSlider_17", ui.transform, atlas, cam);
		Node("CustomColor", ui.transform).AddComponent<UISprite>();
		paint._paintBut = Node("PaintButton", ui.transform);
		paint._paintBut.AddComponent<UIButtonTween>();
		foreach (string colorTag in colorTags) {
			GameObject button = Node(colorTag, paint._colorSelection.transform);
			button.tag = colorTag;
			// Hidden at first, so no colour button is marked until one is selected.
			Hidden("Selected", button.transform);
		}

		GameObject manager = Node("SceneManager", null);
		// Inactive until the end of Build. Then its components wake in the order they are added
		// here, SceneManager first, so SceneManager.share is set before the others' Awake.
		manager.SetActive(false);
		SceneManager scene = manager.AddComponent<SceneManager>();
		// SceneManager.Start looks up HeatMap on its own object and calls initCar on it, so
		// HeatMap must stay on this object.
		manager.AddComponent<HeatMap>();
		manager.AddComponent<StatisticDamage>().carTexture = carTexture;
		manager.AddComponent<DeformCar>();
		// Disabled at first, but its Awake still runs when the manager is activated (waking
		// ignores enabled). That sets EventTouch.share() for SceneManager.EventTouchEnable to
		// switch it on later.
		manager.AddComponent<EventTouch>().enabled = false;
		manager.AddComponent<WebCamSetup>();
		scene._paintMode = paint;
		scene.carTexture = carTexture;
		scene._severityBut = Node("SeverityButton", ui.transform);
		scene._helpBut = Node("HelpButton", ui.transform);
		scene._dentBut = Node("DentButton", ui.transform);
		scene._ScratchBut = Node("ScratchButton", ui.transform);
		scene._redoBut = Node("RedoButton", ui.transform);
		scene._undoBut = Node("UndoButton", ui.transform);
		scene._resetBut = Node("ResetButton", ui.transform);
		Node("Background_HM", scene._resetBut.transform);
		Node("Background", scene._resetBut.transform);

		GameObject light = Node("MainLight", null);
		light.tag = "MainLight";
		light.AddComponent<Light>();

		focus.SetActive(true);
		manager.SetActive(true);
	}

	/// <summary>
	/// The new object starts active and is registered with the engine. A null parent leaves it at
	/// the root.
	/// </summary>
	static GameObject Node(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	/// <summary>
	/// Components added to the returned object later do not run Awake or OnEnable until the object
	/// is shown.
	/// </summary>
	static GameObject Hidden(string name, Transform parent)
	{
		GameObject go = Node(name, parent);
		go.SetActive(false);
		return go;
	}

	// Slider children: 0 background, 1 "Foreground" with the gradient atlas, 2 the custom tint, 3 the thumb.
	// Each change is sent to PaintMode on the receiver.
	static GameObject Slider(string name, Transform parent, UIAtlas atlas, GameObject receiver)
	{
		GameObject slider = Hidden(name, parent);
		UISlider control = slider.AddComponent<UISlider>();
		control.eventReceiver = receiver;
		// This replaces UISlider's default "OnSliderChange". Each change reaches
		// OnSliderChange_Brightness through SendMessage on the receiver, which logs an error if no
		// component there has that method. The slider starts at 1 and sends only when the value
		// changes.
		control.functionName = "OnSliderChange_Brightness";
		Node("Background", slider.transform);
		Node("Foreground", slider.transform).AddComponent<UISprite>().atlas = atlas;
		Node("ForegroundCustom", slider.transform).AddComponent<UISprite>();
		Hidden("Thumb", slider.transform);
		return slider;
	}

	/// <summary>
	/// A part of the car: a flat 4x4 grid facing -z, with uvs, its material and a collider.
	/// </summary>
	static GameObject Part(string name, Transform group, string material, Vector3 center, Vector2 size)
	{
		// n cells per side: (4 + 1)² = 25 vertices and 4 × 4 × 2 = 32 triangles, that is 96
		// indices.
		const int n = 4;
		Vector3[] vertices = new Vector3[(n + 1) * (n + 1)];
		Vector2[] uv = new Vector2[vertices.Length];
		int[] triangles = new int[n * n * 6];
		// Vertex k is i × (n + 1) + j, with i stepping along x and j along y. For the hood (size 2
		// × 1), k = 6 gives i = 1, j = 1, uv (0.25, 0.25) and position (-0.5, -0.25, 0). The grid
		// spans -1..1 in x and -0.5..0.5 in y around the part's centre.
		for (int i = 0, k = 0; i <= n; i++) {
			for (int j = 0; j <= n; j++, k++) {
				uv[k] = new Vector2((float)i / n, (float)j / n);
				vertices[k] = new Vector3((uv[k].x - 0.5f) * size.x, (uv[k].y - 0.5f) * size.y, 0);
			}
		}
		for (int i = 0, t = 0; i < n; i++) {
			for (int j = 0; j < n; j++, t += 6) {
				// v is the cell's corner with the lowest x and y. v + 1 is one step up in y, v + n
				// + 1 one step along x, and v + n + 2 the opposite corner. For the first cell that
				// gives triangles (0, 1, 6) and (0, 6, 5).
				int v = i * (n + 1) + j;
				triangles[t] = v; triangles[t + 1] = v + 1; triangles[t + 2] = v + n + 2;
				triangles[t + 3] = v; triangles[t + 4] = v + n + 2; triangles[t + 5] = v + n + 1;
			}
		}
		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;
		// Normals are derived from the triangles, so they can only be computed after the triangles
		// are set.
		mesh.RecalculateNormals();
		GameObject part = Node(name, group);
		part.transform.localPosition = center;
		part.AddComponent<MeshFilter>().mesh = mesh;
		// Each part gets its own new material, named after the argument rather than loaded from an
		// asset.
		Material mat = new Material(Shader.Find("Diffuse"));
		mat.name = material;
		part.AddComponent<MeshRenderer>().sharedMaterial = mat;
		// The collider shares the drawn mesh, so raycasts hit exactly the grid that is rendered.
		part.AddComponent<MeshCollider>().sharedMesh = mesh;
		return part;
	}
}
