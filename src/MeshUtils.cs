/*
 * Geometry helpers for meshes. Box describes an axis-aligned box, GetBoundingBox fills one from a
 * mesh's vertices and + merges boxes into their union, while the distance helpers compare a point
 * with every vertex.
 */
using UnityEngine;


/// <summary>
/// top and front hold the larger y and z values, and bottom and back the smaller ones, as
/// GetBoundingBox assigns them.
/// </summary>
public class Box {
	public float left;
	public float top;
	public float right;
	public float bottom;
	public float front;
	public float back;

	public Box(){}
	public Box(float _left, float _top, float _right, float _bottom, float _front, float _back) {
		left = _left;
		top = _top;
		right = _right;
		bottom = _bottom;
		front = _front;
		back = _back;
	}

	/// <summary>
	/// The index bits pick the faces: 4 selects right over left, 2 bottom over top, and 1 front
	/// over back, so corner 6 is right, bottom, back.
	/// </summary>
	public Vector3[] GetCorners() {
		Vector3[] corners = new Vector3[8];
		corners[0] = new Vector3(left, top, back);	//left, top, back
		corners[1] = new Vector3(left, top, front);	//left, top, front
		corners[2] = new Vector3(left, bottom, back);	//left bottom, back
		corners[3] = new Vector3(left, bottom, front);	//left bottom, front
		corners[4] = new Vector3(right, top, back);	//right top back
		corners[5] = new Vector3(right, top, front);	//right top front
		corners[6] = new Vector3(right, bottom, back);	//right bottom back
		corners[7] = new Vector3(right, bottom, front);	//right bottom front
		return corners;
	}

	/// <summary>
	/// Takes the outer face on each axis, so x ranges 0..1 and 2..3 give left 0 and right 3 even
	/// though the boxes do not touch.
	/// </summary>
	public static Box operator + (Box box1, Box box2) {
		Box box = new Box();
		box.left = Mathf.Min(box1.left, box2.left);
		box.right = Mathf.Max(box1.right, box2.right);
		box.top = Mathf.Max(box1.top, box2.top);
		box.bottom = Mathf.Min(box1.bottom, box2.bottom);
		box.front = Mathf.Max(box1.front, box2.front);
		box.back = Mathf.Min(box1.back, box2.back);
		return box;
	}
}

public class MeshUtils {
	public static Mesh GetMesh(Transform obj) {
		MeshFilter meshFilter = obj.GetComponent<MeshFilter>();
		if (meshFilter != null) {
			return meshFilter.mesh;
		}
		return null;
	}

	/// <summary>
	/// Vertices are in mesh local space, and vertex 0 seeds all six faces, so a mesh with no
	/// vertices throws IndexOutOfRangeException.
	/// </summary>
	public static Box GetBoundingBox(Mesh mesh) {
		int vertexCount = mesh.vertexCount;
		Vector3[] vertices = mesh.vertices;
		float left = vertices[0].x;
		float top = vertices[0].y;
		float right = vertices[0].x;
		float bottom = vertices[0].y;
		float front = vertices[0].z;
		float back = vertices[0].z;
		for (int i = 1; i < vertexCount; i++) {
			Vector3 vertex = vertices[i];
			if (vertex.x > right)
				right = vertex.x;
			if (vertex.x < left)
				left = vertex.x;
			if (vertex.y > top)
				top = vertex.y;
			if (vertex.y < bottom)
				bottom = vertex.y;
			if (vertex.z > front)
				front = vertex.z;
			if (vertex.z < back)
				back = vertex.z;
		}
		Box box = new Box(left, top, right, bottom, front, back);
		return box;
	}

	/// <summary>
	/// Follows the same local-space rule and empty-mesh failure as GetBoundingBox, for y alone.
	/// </summary>
	public static float GetLowestVertex(Mesh mesh) {
		float min = 0.0f;
		int vertexCount = mesh.vertexCount;
		Vector3[] vertices = mesh.vertices;

		min = vertices[0].y;
		for (int i = 1; i < vertexCount; i++) {
			if (min > vertices[i].y)
				min = vertices[i].y;
		}

		return min;
	}

	/// <summary>
	/// Returns the mean distance to all vertices: from the origin to (3,0,0) and (0,4,0) it gives
	/// (3+4)/2 = 3.5, and with no vertices the float division gives NaN.
	/// </summary>
	public static float GetDistanceToMesh(Vector3 pos, Mesh mesh) {
		float distance = 0.0f;
		Vector3[] vertices = mesh.vertices;
		int vertexCount = mesh.vertexCount;
		for (int i = 0; i < vertexCount; i++) {
			distance += (pos - vertices[i]).magnitude;
		}
		return distance/vertexCount;
	}

	public static float GetMinDistanceToMesh(Vector3 pos, Mesh mesh) {
		float distance = 0.0f;
		Vector3[] vertices = mesh.vertices;
		int vertexCount = mesh.vertexCount;
		for (int i = 0; i < mesh.vertexCount; i++) {
			float d  = (pos - vertices[i]).magnitude;
			// i == 0 seeds the minimum from the first vertex, and a mesh with no vertices returns
			// 0.
			if (i == 0 || distance > d) {
				distance = d;
			}
		}
		return distance;
	}

	public static float GetMaxDistanceToMesh(Vector3 pos, Mesh mesh) {
		float distance = 0.0f;
		Vector3[] vertices = mesh.vertices;
		int vertexCount = mesh.vertexCount;
		for (int i = 0; i < mesh.vertexCount; i++) {
			float d  = (pos - vertices[i]).magnitude;
			// Distances are never negative, so 0 serves as the not-yet-set marker; a mesh with no
			// vertices returns 0.
			if (distance == 0 || distance < d) {
				distance = d;
			}
		}
		return distance;
	}
}
