using UnityEngine;

/// <summary>
/// Photo colour picker; checkColor is true while a colour is being picked from the photo.
/// </summary>
public class WebCamSetup : MonoBehaviour {
	static WebCamSetup _shareInstance;
	public bool checkColor;

	public static WebCamSetup share(){
		return _shareInstance;
	}

	void Awake(){
		_shareInstance = this;
	}
}
