using UnityEngine;
using System.Collections;

/// <summary>
/// Damage state of the car's glass: the broken glass parts and their broken materials.
/// </summary>
public class DeformCar : MonoBehaviour {
	public ArrayList _glassBrokenList = new ArrayList();
	public Material _glassBroken;
	public Material _lightGlassBroken;
}
