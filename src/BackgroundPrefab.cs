using UnityEngine;

/// <summary>
/// Only holds a prefab reference set in the Inspector.
/// </summary>
public class BackgroundPrefab : MonoBehaviour {
	
	public GameObject Prefab;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
