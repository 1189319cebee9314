/*
 * Fits this object around a target's combined mesh bounds, then spreads two aim points apart by a
 * margin taken from the target's depth. It then turns the four objects in _gos towards them: the
 * first two towards _targetPoint1 and the last two towards _targetPoint2. All of this runs from
 * the TargetPoint setter, which ignores null and a repeat of the current target.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("MyMultiSelection")]
public class MyMultiSelection : MonoBehaviour
{
	public int count;   
	private GameObject _targetPoint;
	public GameObject TargetPoint
	{
		set
		{
			if(value != null && _targetPoint != value)
			{
				// The first mesh's bounds replace this empty start, so the origin is not taken in.
				Bounds totalBounds = new Bounds(Vector3.zero, Vector3.zero);
				MeshFilter[] meshFilters = value.transform.GetComponentsInChildren<MeshFilter>();
				foreach(MeshFilter mf in meshFilters)
				{
					if(mf == meshFilters[0])
						totalBounds = mf.sharedMesh.bounds;
					totalBounds.Encapsulate(mf.sharedMesh.bounds);
				}
				// The bounds are mesh-local and combine without child offsets. For a size of (4,
				// 1.5, 2), z becomes 2+4=6, x becomes 4+1=5 and y becomes 3. The result is then
				// scaled by the target's x scale alone. With no meshes the size stays zero, so the
				// scale becomes zero.
				Vector3 bbsize = totalBounds.size;
				bbsize.z += totalBounds.size.x;
				bbsize.x += totalBounds.size.z / 2;
				bbsize.y += totalBounds.size.y;
				transform.localScale = bbsize * value.transform.localScale.x;
				transform.position = value.transform.position;
				_targetPoint = value;
				Vector3 size1 = totalBounds.size * value.transform.localScale.x;
				Debug.Log("size1 = " + size1);
				// The two aim points are set to (-y, -y) and (y, -y) locally; for example, a
				// scaled depth of 8 puts them 0.2 out on each axis.
				float y = (size1.z / 40);
				Vector3 p = _targetPoint1.transform.localPosition;
				p.x = -y;
				p.y = -y;
				_targetPoint1.transform.localPosition = p;
				Vector3 p1 = _targetPoint2.transform.localPosition;
				p1.x = y;
				p1.y = -y;
				_targetPoint2.transform.localPosition = p1;
				updateLogic ();
			}
		}
		get { return _targetPoint; }
	}

	public GameObject _targetPoint1;
	public GameObject _targetPoint2;
	public List<GameObject> _gos = new List<GameObject> ();
	/// <summary>
	/// _gos needs at least four entries whenever both aim points are set, or indexing throws.
	/// </summary>
	public void updateLogic(){
		if(_targetPoint1 != null){
			_gos[0].transform.LookAt(_targetPoint1.transform);
			_gos[1].transform.LookAt(_targetPoint1.transform);
		}
		if(_targetPoint2 != null){
			_gos[2].transform.LookAt(_targetPoint2.transform);
			_gos[3].transform.LookAt(_targetPoint2.transform);
		}
	}
}
