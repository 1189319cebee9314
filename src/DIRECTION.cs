// Swipe direction of NewCameraControl; NA when none.
public enum DIRECTION {
	NA,
	LEFT,
	RIGHT
}
