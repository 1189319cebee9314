using System.Collections;

/// <summary>
/// The one table of registered touch rectangles: id -> RectModel.
/// </summary>
public class TouchValidate {
	static TouchValidate _instance;
	Hashtable _listRect = new Hashtable();

	public static TouchValidate getInstance(){
		if(_instance == null)
			_instance = new TouchValidate();
		return _instance;
	}

	public Hashtable getListRect(){
		return _listRect;
	}
}
