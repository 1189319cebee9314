/*
 * Gives each direct child of a car object its own random color and measures the meshes under a
 * game object. CarColored reads the children, makes one color per child with each far enough from
 * earlier ones, and puts one material in that color on all of that child's own children. CarPart
 * uses MeshUtils to record distance from a point, lowest vertex and bounding box, either one entry
 * per meshed child or one combined entry. The two comparers sort CarPart entries by bottom (lowest
 * first) or by futherest (largest first).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CarColored : MonoBehaviour 
{
	/// <summary>
	/// carParts and partColors match by index: partColors[i] is the color for carParts[i].
	/// </summary>
	Transform[] carParts;
	Color[] partColors;
	public Transform carObject;
	public Shader shader;

	void Start ()
	{	
		if( carObject != null && shader != null)
			ConvertToColoredCar(carObject.gameObject);
	}
	
	public void ConvertToColoredCar(GameObject obj)
	{
		carObject = obj.transform;	
		carParts = new Transform[carObject.childCount];
		for( int i = 0; i < carObject.childCount; ++i )
		{
			carParts[i] = carObject.GetChild(i);	
		}
		
		int count = carParts.Length;
		partColors = GeneratePartColors(count);
		for( int i = 0; i < count; ++i)
		{
			AssignColor( carParts[i], partColors[i] );
		}
	}

	/// <summary>
	/// One material is built for the whole part and shared by all its children; the part itself
	/// keeps its own material.
	/// </summary>
	void AssignColor(Transform obj, Color color)
	{
		int childCount = obj.childCount;
		Material mat = GetMaterial(shader, color );  
		for(int i = 0; i < childCount; ++i)
		{
			Transform child = obj.GetChild(i);
			child.renderer.material = mat;		
		}	
	}
	
	/// <summary>
	/// Straight-line distance in RGB, ignoring alpha; it runs from 0 up to about 1.73.
	/// </summary>
	float ColorDistance(Color c1, Color c2)
	{
		float r = c1.r - c2.r;
		float g = c1.g - c2.g;
		float b = c1.b - c2.b;
		return new Vector3(r, g, b).magnitude;
	}

	/// <summary>
	/// Compares only with entries before index, so later slots that are not yet filled do not
	/// count.
	/// </summary>
	bool IsColorDuplicated(Color[] a, int index)
	{
		Color target = a[index];
		for(int i = 0; i < index; ++i)
		{
			float dis = ColorDistance(a[i], target);
			// For example, (0.5,0.5,0.5) against (0.6,0.6,0.6) gives about 0.17, which is too
			// close.
			if( dis < 0.25f )
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// Each channel is drawn from 0.05 to 1, and the whole color is drawn again until it is at
	/// least 0.25 from every earlier color.
	/// </summary>
	Color[] GeneratePartColors( int n)
	{
		Color[] colors = new Color[n];
		for(int i = 0; i < n; ++i)
		{
			do
			{
				colors[i].b = Random.Range(0.05f, 1.0f);
				colors[i].g = Random.Range(0.05f, 1.0f);
				colors[i].r = Random.Range(0.05f, 1.0f);
				colors[i].a = 1.0f;
			}while(IsColorDuplicated(colors, i) == true);
		}
		return colors;
	}
	
	Material GetMaterial(Shader shader, Color color)
	{
		Material mat = new Material(shader);
		mat.color = color;
		return mat;
	}
}

public class SubCarPart
{
	public Transform transform;
	public float far;
	public float bottom;
}

public class CarPart
{
	public GameObject gameObject;
	
	public float futherest;
	public float closest;
	public float bottom;
	public SubCarPart[] children;
	public Box bound;
	
	public bool Active
	{
		set { gameObject.SetActiveRecursively( value ); }
	}
	
	
	public void SetChildEnaled( int index, bool enabled)
	{
		if( children[index] != null)
			children[index].transform.gameObject.SetActive( enabled );
	}

	
	/// <summary>
	/// Children without a mesh are skipped, so the list can be shorter than the child count.
	/// </summary>
	public static ArrayList GetCarParts(GameObject game, Vector3 pos)
	{
		ArrayList list = new ArrayList();
		Transform obj = game.transform;
		int childCount = obj.childCount;
		for(int i = 0; i < childCount; ++i)
		{
			Transform child = obj.GetChild(i);
			Mesh mesh = MeshUtils.GetMesh(child);
			if( mesh!= null )
			{
				float far = MeshUtils.GetDistanceToMesh( pos, mesh );
				
				CarPart cp = new CarPart();
				cp.futherest = far;
				cp.bottom = MeshUtils.GetLowestVertex(mesh);
				cp.gameObject = child.gameObject;
				cp.bound = MeshUtils.GetBoundingBox(mesh);
				list.Add(cp);
			}
		}
		
		return list;
	}
	
	public static CarPart GetCarPart(GameObject game, Vector3 pos)
	{
		Transform obj = game.transform;
		CarPart cp = new CarPart();

		int childCount = obj.childCount;
		// There is one slot per child index; children without a mesh leave their slot null, and
		// SetChildEnaled skips null slots.
		cp.children = new SubCarPart[childCount];
		
		float futherest = 0;
		float bottom = 0;
		// The first meshed child seeds bottom and bound. Later children replace bottom only when
		// they sit lower, and every one adds to bound.
		bool first = true;
		Box bound = new Box();
		for(int i = 0; i < childCount; ++i)
		{
			Transform child = obj.GetChild(i);
			Mesh mesh = MeshUtils.GetMesh(child);
			if( mesh != null )
			{
				float far = MeshUtils.GetDistanceToMesh( pos, mesh );
				futherest += far;

				SubCarPart scp = new SubCarPart();
				scp.far = far;
				scp.bottom = MeshUtils.GetLowestVertex(mesh);
				cp.children[i] = scp;

				if( first )
				{
					first = false;
					bottom = scp.bottom;
					bound = MeshUtils.GetBoundingBox(mesh);
				}	
				else
				{
					bottom = Mathf.Min(bottom, scp.bottom);
					bound += MeshUtils.GetBoundingBox(mesh);
				}
			}
		}

		cp.bottom = bottom;
		cp.gameObject = game;
		// The sum is divided by every child, not just meshed ones: meshes at 4 and 6 among four
		// children give 2.5.
		cp.futherest = futherest/childCount;
		cp.bound = bound;
		return cp;
	}
}

public class CarLowPartComparer : IComparer
{
    int IComparer.Compare(System.Object x, System.Object y)
    {
		CarPart x1 = (CarPart)x;
		CarPart y1 = (CarPart)y;
		float dis = x1.bottom - y1.bottom;
		// Sorts by bottom, lowest first.
		return dis > 0 ? 1 : (dis < 0 ? -1 : 0);
	}
}

public class CarPartComparer : IComparer
{
    int IComparer.Compare(System.Object x, System.Object y)
    {
		CarPart x1 = (CarPart)x;
		CarPart y1 = (CarPart)y;
		float dis = x1.futherest - y1.futherest;
		// The sign is reversed, so larger values come first: futherest 3 against 5 returns 1 and
		// puts 3 after 5.
		return dis > 0 ? -1 : (dis < 0 ? 1 : 0);
	}
}
