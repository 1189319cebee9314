/*
 * On a button press, draws each vertex normal of every object in obj_Cube1 as a red ray from the
 * vertex's world position, five times the normal's length, lasting ten seconds.
 */
using UnityEngine;

public class TestNormal : MonoBehaviour {

	public GameObject[] obj_Cube1;
	private Vector3[] v_Verticles_Left;
	private Vector3[] v_Verticles_Right;
	private Vector3[] v_Normal_Left;
	private Vector3[] v_Normal_Right;
	
	// Use this for initialization
	void Start () {
		
	}
	
	void OnGUI(){
		if (GUILayout.Button("Test \t\n")){
			foreach(GameObject g in obj_Cube1){
				Mesh currentMesh = g.GetComponent<MeshFilter>().mesh;
				v_Verticles_Left = currentMesh.vertices;
				v_Normal_Left = currentMesh.normals;
				
				for(int i = 0; i < v_Normal_Left.Length; i++){
	            	Vector3 v0 = v_Verticles_Left[i];
	            	Vector3 n0 = v_Normal_Left[i];
	            	v0 = g.transform.TransformPoint(v0);
					Debug.DrawRay(v0, n0*5, Color.red, 10);
	        	}
			}
		}
	}
}
