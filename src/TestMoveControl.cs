/*
 * Drags obj with the first of two touches. On touch start it stores the offset between obj and the
 * touch's world point, then on each move it sets obj to the new world point plus that offset, so
 * the grabbed spot stays under the finger.
 */
using UnityEngine;

public class TestMoveControl : MonoBehaviour {
	
	public Vector3 point;
    public Transform obj; 
    float depth; 
    bool isMouseDown; 
    Vector3 translation; 


    void Start() { 
        // Measured only once; ScreenToWorldPoint uses it as the depth of every touch point.
        depth = Vector3.Distance(obj.position, transform.position); 
    } 

    Vector3 GetInputPosition(float x, float y) { 
        return camera.ScreenToWorldPoint(new Vector3(x, y, depth)); 
    } 
	
    void Update () { 
        if (Input.touchCount == 2) { 
            var touch = Input.touches[0]; 
	        switch(touch.phase) { 
		        case TouchPhase.Began: 
			        isMouseDown = true; 
			        Vector2 point = touch.position; 
			        translation =  obj.position - GetInputPosition (point.x, point.y); 
			        break; 
		        case TouchPhase.Moved: 
			        if(isMouseDown)  { 
				        point = touch.position; 
				        obj.position = GetInputPosition (point.x, point.y) + translation; 
			        } 
				    break; 
		
			    case TouchPhase.Ended: 
				    isMouseDown = false; 
				    break; 
		        } 
		    } 
        }
}
