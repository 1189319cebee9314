/*
 * Tests for how car geometry is measured and coloured. CarPart.GetCarParts and GetCarPart turn
 * each child of a car object into a part, scored by its mean vertex distance from a point and
 * bounded by a Box, and two comparers reorder those parts. The MeshUtils distance helpers and the
 * Box union operator are checked with worked numbers. The last test activates a CarColored host
 * and checks that each part's renderers share one material and that the colours stay apart.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class PartTests : World
{
	static Vector3 Y(float y) { return new Vector3(0, y, 0); }

	// A child of parent with a mesh of these vertices (none: no mesh).
	static Mesh Part(GameObject parent, string name, params Vector3[] v)
	{
		var g = new GameObject(name);
		g.transform.parent = parent.transform;
		g.AddComponent<MeshRenderer>();
		// A child made with no vertices keeps its MeshRenderer but gets no MeshFilter, so the
		// caller gets null.
		if (v.Length == 0) return null;
		return g.AddComponent<MeshFilter>().mesh = new Mesh { vertices = v };
	}

	static string[] Names(ArrayList l) { return l.Cast<CarPart>().Select(p => p.gameObject.name).ToArray(); }

	[Fact]
	public void PartsSortFarthestFirstAndLowestFirst()
	{
		var car = new GameObject("car");
		Part(car, "a", Y(-1), Y(3));
		Part(car, "b", Y(5), Y(7));
		Part(car, "c", new Vector3(-2, -4, -3), new Vector3(2, -4, 3));
		Part(car, "none");
		ArrayList parts = CarPart.GetCarParts(car, Vector3.zero);
		// Mean distance from the origin: "a" has vertices at y -1 and 3, so (1 + 3) / 2 = 2, and
		// "b" has 5 and 7, so 6.
		Assert.Equal(new[] { 2f, 6f }, parts.Cast<CarPart>().Take(2).Select(p => p.futherest));
		parts.Sort(new CarPartComparer());
		// Farthest first: b has 6, c has sqrt(4 + 16 + 9) ≈ 5.39 for both vertices, and a has 2.
		Assert.Equal(new[] { "b", "c", "a" }, Names(parts));
		parts.Sort(new CarLowPartComparer());
		// Lowest bottom first: c is at -4, a at -1 and b at 5.
		Assert.Equal(new[] { "c", "a", "b" }, Names(parts));
		CarPart c = (CarPart)parts[0];
		Box b = c.bound;
		Assert.Equal(-4, c.bottom);
		// Both of c's vertices sit at y -4, so top and bottom are equal, while x gives -2..2 and z
		// gives front 3 and back -3.
		Assert.Equal(new[] { -2f, 2, -4, -4, 3, -3 }, new[] { b.left, b.right, b.top, b.bottom, b.front, b.back });
	}

	[Fact]
	public void MeshDistancesMeanMinMax()
	{
		Mesh m = new Mesh { vertices = new[] { Y(0), Y(3), Y(2), Y(-1) } };
		// The mean of the distances 0, 3, 2 and 1 is 1.5, and the nearest vertex to y 6 is the one
		// at y 3.
		Assert.Equal(1.5f, MeshUtils.GetDistanceToMesh(Vector3.zero, m));
		Assert.Equal(0, MeshUtils.GetMinDistanceToMesh(Vector3.zero, m));
		Assert.Equal(3, MeshUtils.GetMinDistanceToMesh(Y(6), m));
		Assert.Equal(3, MeshUtils.GetMaxDistanceToMesh(Vector3.zero, m));
		Assert.Equal(-1, MeshUtils.GetLowestVertex(m));
	}

	[Fact]
	public void BoxUnionTakesOuterFaces()
	{
		// Each face takes the outer value: left min(-1, -2), top max(2, 5), right max(1, 0),
		// bottom min(0, -1), front max(3, 1) and back min(-3, -4).
		Box b = new Box(-1, 2, 1, 0, 3, -3) + new Box(-2, 5, 0, -1, 1, -4);
		Assert.Equal(new[] { -2f, 5, 1, -1, 3, -4 }, new[] { b.left, b.top, b.right, b.bottom, b.front, b.back });
	}

	[Fact]
	public void CarPartMeanOverAllChildrenLowestBottom()
	{
		var g = new GameObject("door");
		Part(g, "a", Y(1), Y(3));
		Part(g, "none");
		Part(g, "low", Y(-2), new Vector3(1, 0, 0));
		Part(g, "high", Y(2), Y(2));
		CarPart p = CarPart.GetCarPart(g, Vector3.zero);
		// The mesh-less child counts as 0 in the mean over four children: a gives 2, low gives (2
		// + 1) / 2 = 1.5 and high gives 2.
		Assert.Equal((2 + 1.5f + 2) / 4, p.futherest);
		Assert.Equal(-2, p.bottom);
		Assert.Null(p.children[1]);
		// The bound spans every meshed child: x 0..1 comes from "low" and y -2..3 from "low" and
		// "a".
		Assert.Equal(new[] { 0f, 1, 3, -2 }, new[] { p.bound.left, p.bound.right, p.bound.top, p.bound.bottom });
	}

	[Fact]
	public void CarColoredGivesEachPartOneDistinctMaterial()
	{
		var car = new GameObject("car");
		for (int i = 0; i < 10; i++)
		{
			var part = new GameObject("p" + i);
			part.transform.parent = car.transform;
			Part(part, "x");
			Part(part, "y");
		}
		var host = new GameObject("host");
		// The host is inactive so that carObject and shader are set before the component
		// activates.
		host.SetActive(false);
		var cc = host.AddComponent<CarColored>();
		cc.carObject = car.transform;
		cc.shader = Shader.Find("Diffuse");
		host.SetActive(true);
		Frames(1);
		Material[] mats = car.transform.Cast<Transform>().Select(p => p.GetChild(0).renderer.material).ToArray();
		foreach (Transform p in car.transform)
			Assert.Same(p.GetChild(0).renderer.material, p.GetChild(1).renderer.material);
		Assert.All(mats, m => Assert.Same(cc.shader, m.shader));
		for (int i = 0; i < mats.Length; i++)
			for (int j = 0; j < i; j++)
				Assert.True(((Vector4)(mats[i].color - mats[j].color)).magnitude >= 0.25f);
	}
}
