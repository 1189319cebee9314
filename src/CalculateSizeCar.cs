using UnityEngine;

/// <summary>
/// Collects the combined local mesh bounds of the object tagged Car into m_Bound.
/// </summary>
public class CalculateSizeCar : MonoBehaviour
{
	private GameObject _car;
	public Bounds m_Bound;
	// Bounding area, which should be able to contain all of
	// this gameobjects children. Need to initialize to zero, or
	// else the influence of position zero will always be included in m_Bound
	public static CalculateSizeCar share;

	void Awake(){
		m_Bound = new Bounds (Vector3.zero, Vector3.zero);
		share = this;
	}
	
	/// <summary>
	/// Bounds only grow across calls, since m_Bound is never reset here. A missing Car tag makes
	/// _car null.
	/// </summary>
	public void CalculateSize(){
		_car = GameObject.FindGameObjectWithTag ("Car");
			MeshFilter[] meshFilters = _car.transform.GetComponentsInChildren <MeshFilter> ();
			foreach (MeshFilter meshFilter in meshFilters) {
				// To use Bounds.Encapsulate() the first time its
				// position is ignored, because we initialized m_Bound
				// with everything set to zero
				m_Bound.Encapsulate (meshFilter.mesh.bounds);
			}
	}
}
