/*
 * Tests of the car damage features in the main scene: the heat map that recolours parts by damage
 * level, scratch painting onto the car texture and its undo records, the JSON damage statistic,
 * multi-view capture to image files, car bounds, and tagging parts by name. Most tests build the
 * scene through Scene, which ends the intro with a click. They then reach into the shared
 * instances and SceneManager's per-part level tables to set up damage and read back the results.
 * The helpers find parts by name, map a point on a part to the screen, and pick entries out of the
 * statistic JSON.
 */
using System.Collections;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class DamageTests : World
{
	// The main scene with the intro cut short by a click in its first frame.
	static void Scene()
	{
		MainScene.Build();
		Engine.SetMouseButtonUp(0);
		Engine.Frame();
	}

	static MeshRenderer R(string name) { return GameObject.Find(name).GetComponent<MeshRenderer>(); }
	/// <summary>
	/// The table maps vertex indices of the part's mesh to damage levels: key 7 set to 2 colours
	/// vertex 7 of the hood in HeatMapOnAndOff.
	/// </summary>
	static Hashtable Levels(string name) { return (Hashtable)SceneManager.share._hashLevel[name]; }

	/// <summary>
	/// Takes a point in the part's local x,y (z 0) through the part's transform and then the main
	/// camera, so drawScratch can be aimed at a known spot on the hood.
	/// </summary>
	static Vector3 OnScreen(string part, float x, float y)
	{
		return Camera.main.WorldToScreenPoint(GameObject.Find(part).transform.TransformPoint(new Vector3(x, y, 0)));
	}

	static JObject Statistic()
	{
		// calculateStatistic returns a file path, and the text of that file is parsed as JSON.
		return JObject.Parse(File.ReadAllText(StatisticDamage.share.calculateStatistic()));
	}

	static JToken Entry(JObject o, string name)
	{
		// First throws when no entry has the name, so a missing part fails the test instead of
		// yielding null.
		return o["Statistic"].First(p => (string)p["Name"] == name);
	}

	/// <summary>
	/// The part gets only a mesh holding the given vertices and no renderer, which is enough for
	/// the bounds and tagging tests.
	/// </summary>
	static GameObject Part(GameObject car, string name, params Vector3[] v)
	{
		GameObject part = new GameObject(name);
		part.transform.parent = car.transform;
		part.AddComponent<MeshFilter>().mesh = new Mesh {vertices = v};
		return part;
	}

	[Fact]
	public void HeatMapOnAndOff()
	{
		Scene();
		HeatMap heat = HeatMap.share();
		SceneManager scene = SceneManager.share;
		// The normal materials are taken before the heat map goes on, so the test can check that
		// the very same objects come back.
		Material hood = R("hood_DaS").sharedMaterial, lamp = R("lamp_DTaSI").sharedMaterial;
		// The tags pick the heat-map material: hood Body, grille Grid, window Glass, lamp
		// LightGlass.
		Assert.Equal(new[] {"Body", "Grid", "Glass", "LightGlass"}, new[] {"hood_DaS", "grille_D", "window_DTaSI", "lamp_DTaSI"}.Select(n => GameObject.Find(n).tag));
		// Hood vertex 7 gets level 2, which must show as yellow (255,255,0,0), while vertex 6 has
		// no level and stays white.
		Levels("hood_DaS")[7] = 2;
		DeformCar deform = scene.GetComponent<DeformCar>();
		// With a broken-glass material set and the window in the broken list, the window must show
		// that material once the heat map is off, not the one it had before.
		deform._glassBroken = new Material(Shader.Find("Diffuse"));
		deform._glassBrokenList.Add(GameObject.Find("window_DTaSI"));
		heat.LoadHeatMapMaterial();
		// The damaged hood takes the scratch heat-map material, while the undamaged lamp takes the
		// plain one.
		Assert.Same(heat.mat_HeatMapScratch, R("hood_DaS").sharedMaterial);
		Assert.Same(heat.mat_HeatMap, R("lamp_DTaSI").sharedMaterial);
		Color32[] colors = GameObject.Find("hood_DaS").GetComponent<MeshFilter>().mesh.colors32;
		Assert.Equal(new Color32(255, 255, 0, 0), colors[7]);
		Assert.Equal(new Color32(255, 255, 255, 255), colors[6]);
		// While the heat map is on, the lamp bulb and the dent and undo buttons are hidden;
		// LoadNormalMaterial brings them back.
		Assert.False(GameObject.Find("lamp_bulb") != null || scene._dentBut.activeSelf || scene._undoBut.activeSelf);
		heat.LoadNormalMaterial();
		Assert.Same(hood, R("hood_DaS").sharedMaterial);
		Assert.Same(lamp, R("lamp_DTaSI").sharedMaterial);
		Assert.Same(deform._glassBroken, R("window_DTaSI").sharedMaterial);
		Assert.True(GameObject.Find("lamp_bulb") != null && scene._dentBut.activeSelf && scene._undoBut.activeSelf);
	}

	[Fact]
	public void ScratchByTapAndDrag()
	{
		Scene();
		Scratch scratch = Camera.main.GetComponent<Scratch>();
		Texture2D car = SceneManager.share.carTexture, brush = scratch._textureMask;
		// A drag from local x -0.8 to -0.4 on the hood with the mask as brush clears the texels at
		// both ends, (6,16) and (19,16), to alpha 0 but sets no vertex level.
		scratch.drawScratch(brush, car, brush, OnScreen("hood_DaS", -0.8f, -0.25f), OnScreen("hood_DaS", -0.4f, -0.25f));
		Assert.Equal(0, car.GetPixel(6, 16).a);
		Assert.Equal(0, car.GetPixel(19, 16).a);
		Assert.Empty(Levels("hood_DaS"));
		int dragged = scratch.realChanges.Count;
		Assert.True(dragged > 0);
		// A tap blends its source over the car by the source's alpha: 0.8, 0.3, 0.1 at 0.5 over 0.2 grey.
		Texture2D spot = new Texture2D(8, 8);
		spot.SetPixels(Enumerable.Repeat(new Color(0.8f, 0.3f, 0.1f, 0.5f), 64).ToArray());
		// Resets the 64x64 car texture to opaque 0.2 grey so the blend can be worked out.
		car.SetPixels(Enumerable.Repeat(new Color(0.2f, 0.2f, 0.2f, 1), 64 * 64).ToArray());
		// A tap: a null mask and a zero start, with only the end point at local (0.65, 0.3).
		scratch.drawScratch(spot, car, null, Vector3.zero, OnScreen("hood_DaS", 0.65f, 0.3f));
		// 0.8·0.5 + 0.2·0.5 = 0.5, 0.3·0.5 + 0.2·0.5 = 0.25, 0.1·0.5 + 0.2·0.5 = 0.15; alpha is
		// compared against 0 as well, because a scratched texel is marked by alpha 0.
		Assert.True(((Vector4)car.GetPixel(52, 51) - new Vector4(0.5f, 0.25f, 0.15f, 0)).magnitude < 0.01f, car.GetPixel(52, 51).ToString());
		// (40,30) lies outside the stamp and keeps alpha 1.
		Assert.Equal(1, car.GetPixel(40, 30).a);
		// The tap raises vertices 18, 23 and 24 to level 3, and vertex 23 turns red (255,0,0,0),
		// level 3's colour in HeatMapColourPerLevel.
		Assert.Equal(new[] {18, 23, 24}, Levels("hood_DaS").Keys.Cast<int>().OrderBy(k => k));
		Assert.All(Levels("hood_DaS").Values.Cast<int>(), l => Assert.Equal(3, l));
		Assert.Equal(new Color32(255, 0, 0, 0), GameObject.Find("hood_DaS").GetComponent<MeshFilter>().mesh.colors32[23]);
		// The tap's changes follow the drag's, realChanges and newChanges grow by the same amount,
		// and the first change of the tap is a ColorChange that keeps the vertex colour it
		// replaced.
		Assert.True(scratch.realChanges.Count > dragged);
		Assert.Equal(scratch.realChanges.Count, scratch.newChanges.Count);
		Assert.NotNull(((ColorChange)scratch.realChanges[dragged]).OldVertexColor);
	}

	[Fact]
	public void ScratchFlushesToUndoOnlyPastMaxChange()
	{
		Scene();
		// The history is static and shared between tests, so it is emptied here and again at the
		// end.
		UndoSystem._history.Clear();
		Scratch scratch = Camera.main.GetComponent<Scratch>();
		Vector3 tap = OnScreen("hood_DaS", 0.1f, 0.05f);
		Texture2D first = new Texture2D(256, 256), second = new Texture2D(256, 256);
		// The first stamp into a 256x256 texture stays pending and nothing reaches the undo
		// history yet.
		scratch.drawScratch(scratch._textureMask, first, null, Vector3.zero, tap);
		Assert.Empty(UndoSystem._history);
		// The second stamp goes past the pending limit, so the changes from both stamps move into
		// one history entry and both pending lists empty.
		scratch.drawScratch(new Texture2D(256, 256), second, null, Vector3.zero, tap);
		// Every painted pixel (alpha 0) is kept for undo, the corners of the square stamp too.
		int painted = first.GetPixels().Concat(second.GetPixels()).Count(p => p.a == 0);
		// The history entry is an object array whose first item is an ArrayList of pixel changes,
		// one for each painted texel of the two textures.
		Assert.Equal(painted, ((ArrayList)((object[])UndoSystem._history[0])[0]).Count);
		Assert.Single(UndoSystem._history);
		Assert.Empty(scratch.realChanges);
		Assert.Empty(scratch.newChanges);
		UndoSystem._history.Clear();
	}

	[Fact]
	public void DamageStatistics()
	{
		Scene();
		Hashtable levels = Levels("hood_DaS");
		// Four hood vertices at levels 1, 2, 3 and 3.
		levels[0] = 1; levels[1] = 2; levels[2] = 3; levels[3] = 3;
		// A default Color is (0,0,0,0), so every texel has alpha 0 and the hood reports Scratch
		// 100.
		SceneManager.share.carTexture.SetPixels(new Color[64 * 64]);
		JObject o = Statistic();
		Assert.Equal(4, o["Statistic"].Count());
		JToken hood = Entry(o, "hood_DaS");
		Assert.Equal("Body", (string)hood["ParentName"]);
		// Levels 1 and 2 have one vertex each and level 3 has two, reported as 4, 4 and 8, so each
		// vertex counts 4 in this scene.
		Assert.Equal(new[] {4f, 4f, 8f, 100f}, new[] {hood["Dent"]["LOW"], hood["Dent"]["MED"], hood["Dent"]["HIGH"], hood["Scratch"]}.Select(t => (float)t));
		Assert.Equal(0f, (float)Entry(o, "grille_D")["Scratch"]);
		// The colour defaults to white and is reported as integers from 0 to 255.
		Assert.Equal(new[] {255, 255, 255}, new[] {"R", "G", "B"}.Select(c => (int)o["Color"][c]));
		// An 8x8 scratch inside the first cell: the texels inside its triangles count, whichever way they are wound.
		Color[] px = Enumerable.Repeat(Color.white, 64 * 64).ToArray();
		for (int i = 4; i < 12; i++)
			for (int j = 4; j < 12; j++) px[j * 64 + i] = Color.clear;
		SceneManager.share.carTexture.SetPixels(px);
		// The 64 cleared texels must give the hood a scratch value between 1 and 2.
		Assert.InRange((float)Entry(Statistic(), "hood_DaS")["Scratch"], 1f, 2f);
	}

	[Fact]
	public void StatisticCountsOnlyHighOnGlassAndMapsHalfColourTo128()
	{
		Scene();
		Hashtable levels = Levels("window_DTaSI");
		// The window has levels 1, 2 and 3, but glass reports only HIGH, 4 for its single level-3
		// vertex.
		levels[0] = 1; levels[1] = 2; levels[2] = 3;
		// A part without a level table is left out.
		SceneManager.share._hashLevel.Remove("lamp_DTaSI");
		// Red at brightness 0.5 gives 0.5·255 = 127.5, which is reported as R 128.
		PaintMode.share()._currColor = Color.red;
		PaintMode.share()._brightness = 0.5f;
		JObject o = Statistic();
		JToken dent = Entry(o, "window_DTaSI")["Dent"];
		Assert.Equal(3, o["Statistic"].Count());
		Assert.Equal(new[] {0f, 0f, 4f}, new[] {"LOW", "MED", "HIGH"}.Select(l => (float)dent[l]));
		Assert.Equal(new[] {128, 0, 0}, new[] {"R", "G", "B"}.Select(c => (int)o["Color"][c]));
	}

	[Fact]
	public void MultiViewCapture()
	{
		Scene();
		MultiViewsCapture capture = MultiViewsCapture.share();
		MyMultiSelection select = capture._multiSelection;
		Light main = GameObject.FindGameObjectWithTag("MainLight").light;
		int before = -1;
		string[] names = null;
		// The arguments are 32x24 shots of the car with no file prefix, then a call that records
		// the file count (expected 4) and turns the heat map on, a call that restores the normal
		// materials, and a callback that receives the ArrayList of written names.
		string[] views = capture.DoCaptureWithGameObject(32, 24, SceneManager.share._car, "", () => {
			before = Directory.GetFiles(".").Length;
			HeatMap.share().LoadHeatMapMaterial();
		}, HeatMap.share().LoadNormalMaterial, o => names = ((ArrayList)o).Cast<string>().ToArray());
		// Right after the call, the selection rig is scaled by 2, its fourth object faces the
		// origin within 1 degree, the main light is off and the capture's own light is on.
		Assert.Equal(new Vector3(2, 2, 2), select.transform.localScale);
		Assert.True(Vector3.Angle(select._gos[3].transform.rotation * Vector3.forward, -select._gos[3].transform.position) < 1);
		Assert.False(main.enabled);
		Assert.True(capture.virtualLight.enabled);
		// The shots finish over later frames: after 10, the callback holds the names the call
		// returned, and each file decodes to 32x24.
		Frames(10);
		Assert.Equal(views, names);
		Assert.Equal(4, before);
		Assert.All(names, n => {
			StbImageSharp.ImageResult image = StbImageSharp.ImageResult.FromMemory(File.ReadAllBytes(n));
			Assert.Equal((32, 24), (image.Width, image.Height));
		});
		// Afterwards the main light is back on, the capture light is off, and the lamp no longer
		// uses the heat-map material.
		Assert.True(main.enabled && !capture.virtualLight.enabled);
		Assert.NotSame(HeatMap.share().mat_HeatMap, R("lamp_DTaSI").sharedMaterial);
		// The same car again, on the rig as the first capture fitted it.
		names = null;
		// With no calls before or after the shots this time, every name gains the prefix.
		capture.DoCaptureWithGameObject(16, 12, SceneManager.share._car, "again_", null, null, o => names = ((ArrayList)o).Cast<string>().ToArray());
		Frames(10);
		Assert.Equal(views.Select(v => "again_" + v), names);
		Assert.All(names, n => Assert.True(File.Exists(n)));
	}

	[Fact]
	public void CarSize()
	{
		GameObject car = new GameObject("Car");
		car.tag = "Car";
		Part(car, "a", new Vector3(-1, 0, 0), new Vector3(0, 2, 0));
		Part(car, "b", Vector3.zero, new Vector3(3, -1, 1));
		CalculateSizeCar size = new GameObject("Size").AddComponent<CalculateSizeCar>();
		size.CalculateSize();
		// The bounds cover the vertices of both parts: min (-1,-1,0) takes x from a and y from b,
		// and max is (3,2,1).
		Assert.Equal(new[] {new Vector3(-1, -1, 0), new Vector3(3, 2, 1)}, new[] {size.m_Bound.min, size.m_Bound.max});
	}

	/// <summary>
	/// The tag follows the name's suffix, matched regardless of case, and for _DTaSI also the
	/// material: lightglass gives LightGlass, windowglass_black GlassBlack, windowglass Glass,
	/// chrome GlassLightSide, and cloth Untagged. _DaS gives Body, _d and the bare name D give
	/// Grid, and _DaS placed before a further suffix gives Untagged.
	/// </summary>
	[Theory]
	[InlineData("lamp_DTaSI", "lightglass", "LightGlass")]
	[InlineData("win_dtasi", "windowglass_black", "GlassBlack")]
	[InlineData("win_DTaSI", "windowglass", "Glass")]
	[InlineData("side_DTaSI", "chrome", "GlassLightSide")]
	[InlineData("seat_DTaSI", "cloth", "Untagged")]
	[InlineData("hood_DaS", "paint_red", "Body")]
	[InlineData("trim_das", "chrome_x", "Body")]
	[InlineData("grille_d", "grid", "Grid")]
	[InlineData("D", "grid", "Grid")]
	[InlineData("door_DaS_X", "paint_red", "Untagged")]
	public void HeatMapTagsPartsByNameSuffix(string name, string material, string tag)
	{
		GameObject car = new GameObject("Car"), part = Part(car, name);
		part.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse")) {name = material};
		new GameObject("M").AddComponent<HeatMap>().initCar(car);
		Assert.Equal(tag, part.tag);
	}

	/// <summary>
	/// Level 0 gives white, 1 green, 2 yellow and 3 red, the last three with alpha 0; level 4
	/// leaves the earlier colour (9,9,9,9) as it was.
	/// </summary>
	[Theory]
	[InlineData(0, 255, 255, 255, 255)]
	[InlineData(1, 0, 255, 0, 0)]
	[InlineData(2, 255, 255, 0, 0)]
	[InlineData(3, 255, 0, 0, 0)]
	[InlineData(4, 9, 9, 9, 9)]
	public void HeatMapColourPerLevel(int level, int r, int g, int b, int a)
	{
		Mesh mesh = new Mesh();
		mesh.vertices = new Vector3[1];
		mesh.colors32 = new[] {new Color32(9, 9, 9, 9)};
		// The table maps vertex 0 to the level.
		new GameObject("M").AddComponent<HeatMap>().updateHeatMap(mesh, new Hashtable {{0, level}});
		Assert.Equal(new Color32((byte)r, (byte)g, (byte)b, (byte)a), mesh.colors32[0]);
	}
}
