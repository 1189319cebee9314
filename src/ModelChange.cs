/*
 * Holds a damaged-state transform and its normal-state transform as a pair, both replaceable later
 * through the matching properties.
 */
using UnityEngine;

[System.Serializable]
public class ModelChange {
	private Transform _normalPart;
	private Transform _damagePart;

	/// <summary>
	/// The damaged part comes first in the arguments, the reverse of the field order.
	/// </summary>
	public ModelChange(Transform damagePart, Transform normalPart) {
		_normalPart = normalPart;
		_damagePart = damagePart;
	}

	public Transform normalPart {
		get { return _normalPart; }
		set { _normalPart = value; }
	}

	public Transform damagePart {
		get { return _damagePart; }
		set { _damagePart = value; }
	}
}
