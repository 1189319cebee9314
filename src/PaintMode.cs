/*
 * Drives car painting: picks a preset or photo-derived color, writes it to the first material
 * whose name contains "paint_" under the object named "Car", and maps a UI slider onto a
 * brightness band that depends on the color. Start must run first, because it sets the shared
 * instance, picks the slider and color panel for the screen's aspect ratio, and collects the color
 * buttons in index order. Color choices flow through getCurrColor or returnCustomColorFRomCamera
 * into setColorCar, and changeBrightnessSlider then syncs the slider sprite and the highlighted
 * button. Brightness edits go through setBrightnesssCar, using the _minBright/_maxBright band set
 * by updateRangeBright.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PaintMode : MonoBehaviour {
	/// <summary>
	/// Set in Start and returned by share(); it stays null until some instance's Start has run.
	/// </summary>
	private static PaintMode _shareInstance;
	public bool paintFromNative ;
	public bool _isPaint ;
	public Color _currColor ; 
	public Color _orgColor; 
	public Color _oldColor;
	public Color _orgOldColor;
	public Color _defaultColor;
	public float _oldBrightness ;
	public float _brightness ;

	public bool _isCustomColor;
	public bool _isCheckSlider ;
	public bool _isCheckColorSelection;
	public List<GameObject> _colorButtons;

	public GameObject _brightnessSlider_15;
	public GameObject _brightnessSlider_16;
	public GameObject _brightnessSlider_17;
	public GameObject _brightnessSlider;
	public GameObject _paintBut;
	public GameObject _colorSelection;

	public GameObject _colorSelection_IP4;
	public GameObject _colorSelection_IP5;
	public GameObject _colorSelection_17;
	public GameObject _colorSelection_16;
	public GameObject _colorSelection_15;

	public GameObject _foregroundSlider;
	public GameObject _customColorBut;

	/// <summary>
	/// While true, the next updateRangeBright call also seeds _oldBrightness with a starting value
	/// for the new band; resetColor sets it back to true.
	/// </summary>
	private bool _isFirstChecked = true;
	public int indexColor;

	private UnityThreading.ActionThread _myThread;
	System.Collections.ArrayList _colorChange;
	System.Collections.ArrayList _colorNewChange;

	/// <summary>
	/// Brightness band the slider spans: slider percent 0..1 maps linearly onto
	/// _minBright.._maxBright.
	/// </summary>
	private float _maxBright;
	private float _minBright;

	private string nameColor;

	static Renderer[] _carRender;

	public PaintMode () {
	}
    
	public static PaintMode share() {
		return _shareInstance;
	}

	// Use this for initialization
	void Start () {
        _shareInstance = this;
        _isPaint = false;
		
        _isCheckSlider = false;
		_isCheckColorSelection = false;
		_isCustomColor = false;
		_brightness = _oldBrightness = 1;
		_currColor = Color.white;
		_orgColor = Color.white;
		
        _colorChange = new System.Collections.ArrayList();
		_colorNewChange = new System.Collections.ArrayList();

		indexColor = -1;

        // The aspect ratio chooses the layout: 1136x640 gives 1.775, above 1.7, so the 17 panel
        // and slider are used; 1024x768 gives 1.333, so the 15 variant is used.
        float res = 1f * Screen.width / Screen.height;
        print("Screen resolution : " + Screen.width + " - " + Screen.height);

        print("Screen ratio : "  + res);
        if (res <= 1.59f)
        {
			_colorSelection_15.SetActive (true);
			_brightnessSlider = _brightnessSlider_15;
		}
        else if(res <= 1.7f)
        {
			_colorSelection_16.SetActive(true);
			_brightnessSlider = _brightnessSlider_16;
		}
		else
        {
			_colorSelection_17.SetActive(true);
			_brightnessSlider = _brightnessSlider_17;
		}
		_customColorBut = GameObject.Find ("CustomColor");
		// Insertion order must match the indexColor values set in getCurrColor and
		// changeBrightnessSlider (white 0 through black 7, photo 8), because
		// _colorButtons[indexColor] is looked up by those indices.
		_colorButtons = new List<GameObject> ();
		_colorButtons.Add(GameObject.FindGameObjectWithTag("whiteColor"));
		_colorButtons.Add(GameObject.FindGameObjectWithTag("redColor"));
		_colorButtons.Add(GameObject.FindGameObjectWithTag("orangeColor"));
		_colorButtons.Add(GameObject.FindGameObjectWithTag("yellowColor"));
		_colorButtons.Add(GameObject.FindGameObjectWithTag("greenColor"));
		_colorButtons.Add(GameObject.FindGameObjectWithTag("blueColor"));
		_colorButtons.Add(GameObject.FindGameObjectWithTag("purpleColor"));
		_colorButtons.Add(GameObject.FindGameObjectWithTag("blackColor"));
		_colorButtons.Add(GameObject.FindGameObjectWithTag("photoColor"));

		// Child 2 is kept as the overlay sprite that changeBrightnessSlider tints for custom
		// colors, and child 3 is switched on; the slider ends hidden until enablePaintSlider shows
		// it.
		_brightnessSlider.SetActive (true);
		_foregroundSlider = _brightnessSlider.transform.GetChild(2).gameObject;
		_brightnessSlider.transform.GetChild(3).gameObject.SetActive(true);
		_brightnessSlider.SetActive (false);
	}

	// Update is called once per frame
	void Update () {
	}
	
	public void init(){
		_defaultColor = Color.white;
		resetColor ();
		
	}
	

	/// <summary>
	/// Slider values are inverted: slider 0.25 gives _brightness 0.75, though setBrightnesssCar
	/// then recomputes _brightness from the slider itself.
	/// </summary>
	void OnSliderChange_Brightness(float val) {
		_brightness = 1 - val;
		setBrightnesssCar(_brightness,true);

		_isCheckSlider =  true;
	}
	


	/// <summary>
	/// The applied brightness comes from the slider's current value mapped into the band, not from
	/// val; val is only used, when isRealChange is false, to move the thumb afterwards. With the
	/// white band 0.7..1 and slider 0.4, the percent is 0.6 and the brightness is 0.88.
	/// </summary>
	public void setBrightnesssCar(float val, bool isRealChange){
		Debug.Log ("Change brightness");
		if (gameObject.GetComponent<CameraControl> ().enabled) {
			gameObject.GetComponent<CameraControl> ().enabled = false;
		}
		_currColor = HSBColor.roundColor (_currColor);                                                                                                    
		updateRangeBright ();
		_brightness = convertPercentToBright(1f - _brightnessSlider.GetComponent<UISlider>().sliderValue);
		findAndSetMaterialColor(transformHSBColor(_currColor,_brightness));
		if (!isRealChange) {
			_brightnessSlider.GetComponent<UISlider>().sliderValue =  1 - convertBrightToPercent(val);
		}
	}
	

	
	/// <summary>
	/// The band is chosen by exact color equality: black gives 0..0.3, white gives 0.7..1, and any
	/// other color gives 0.3..0.8.
	/// </summary>
	void updateRangeBright(){
		if (_currColor == Color.black) {
			_minBright = 0f;
			_maxBright = 0.3f;
			if(_isFirstChecked){
				_oldBrightness = 0.3f;
				_isFirstChecked = false;
				Debug.Log("First checked");
			}
		}
		else if(_currColor == Color.white){
			_minBright = 0.7f;
			_maxBright = 1f;
			if(_isFirstChecked){
				_oldBrightness = 0.7f;
				_isFirstChecked = false;
				Debug.Log("First checked");
			}
		}
		else {
			_minBright = 0.3f;
			_maxBright = 0.8f;
			if(_isFirstChecked){
				_oldBrightness = 0.3f;
				_isFirstChecked = false;
				Debug.Log("First checked");
			}
		}
	}

	
	/// <summary>
	/// Maps a button tag to a preset color and its index into _colorButtons; unknown tags fall back
	/// to white with index 8. The previous _orgColor is kept in _orgOldColor for undo records.
	/// </summary>
	public Color getCurrColor(string tag){
		_orgOldColor = _orgColor;
		switch (tag) {
		
		case "whiteColor":
			_orgColor = Color.white;
			indexColor = 0;
			break;
		case "blackColor":
			_orgColor = Color.black;
			indexColor = 7;
			break;
		case "redColor":
			_orgColor = Color.red;
			indexColor = 1;
			break;
		
		case "yellowColor":
			_orgColor = Color.yellow;
			indexColor = 3;
			break;
		case "blueColor":
			_orgColor = Color.blue;
			indexColor =5;
			break;
		case "greenColor":
			_orgColor = Color.green;
			indexColor = 4;
			break;
		case "orangeColor":
			// This value must stay identical to the orange literal tested in
			// changeBrightnessSlider, since that method matches presets by exact equality.
			_orgColor = new Color ((float)255/255, (float)128/255 , (float)0/255);
			indexColor = 2;
			break;
		case "purpleColor":
			indexColor = 6;
			_orgColor = new Color ((float)255/255,  (float)0/255 ,(float)255/255);
			break;
		default:
			indexColor = 8;
			_orgColor = Color.white;
			break;
		}
		return _orgColor;
	}

	/// <summary>
	/// Scans renderers under "Car" and recolors only the first shared material whose name contains
	/// "paint_", returning its previous color. If there is no Car or no such material, opaque white
	/// is returned and nothing changes. Editing sharedMaterials changes every renderer that uses
	/// that material asset.
	/// </summary>
	Color findAndSetMaterialColor(Color color){
		Color oldMatColor = new Color(1f, 1f, 1f, 1f);
		GameObject Car = GameObject.Find("Car");
		if(Car){
			_carRender = Car.gameObject.GetComponentsInChildren<Renderer>();
			for(int i =0; i <_carRender.Length; i ++){
				foreach(Material m in _carRender[i].sharedMaterials) {
					if(m.name.Contains("paint_")) {
						oldMatColor = m.color;
						m.color = color;
						return oldMatColor;
					}
				}
			}
			
		}
		return oldMatColor;
	}
	
	
	/// <summary>
	/// The returned material color becomes _oldColor, the undo "before" value. In custom mode the
	/// thumb is placed at the color's own brightness: brightness 0.55 in band 0.3..0.8 gives
	/// percent 0.5, so the slider is set to 0.5.
	/// </summary>
	public void  setColorCar(Color color, bool isRealChange){
		_currColor = color;
		_oldColor = findAndSetMaterialColor (color);
		if (_isCustomColor) {
			updateRangeBright();
			_brightnessSlider.GetComponent<UISlider>().sliderValue = 1 - convertBrightToPercent(getBrightnessFromColor(color));
			indexColor = 8;
		}
	

	}
	

	
	public void closePainterHeatmap(){
		enablePaintButton (false);
		enablePaintSlider (false);
		_colorSelection.SetActive(false);
	}
	
	/// <summary>
	/// With paint mode on, the slider and the color panel come back; otherwise only the paint
	/// button does.
	/// </summary>
	public void openPainterHeatmap(){
		
		if (_isPaint) {
			enablePaintSlider (true);
			_colorSelection.SetActive(true);
		} else {
			enablePaintButton (true);
		}
	}
	
	
	public void turnOffPainter(){
		if (_isPaint) {
			_isPaint = false;
			enablePaintButton (false);
			_paintBut.GetComponent<UIButtonTween>().Play(true);
			enablePaintSlider (false);
		}
	}
	
	public void turnOnPainter(){
		
		if (!_isPaint) {
			_isPaint = true;
			enablePaintButton (false);
			_paintBut.GetComponent<UIButtonTween>().Play(true);
		}
	}
	
	//reset to default color
	public void resetColor(){
		// Order matters here. _isFirstChecked is reset before setBrightnesssCar, so its
		// updateRangeBright call seeds _oldBrightness again, and the brightness fields are forced
		// to 1 only after the car has been repainted.
		_orgColor = _currColor = _orgOldColor = _defaultColor;
		_isFirstChecked = true;
		setColorCar (_currColor,false);
		setBrightnesssCar (_brightness,false);
		_brightness = _oldBrightness = 1;
		indexColor = -1;
		SceneManager.share.toggleAllColorButtons (null);
	}
	
	//main color change event
	public void changeBrightnessSlider(bool isRealChange){
		// In the custom branch, the overlay sprite is shown and tinted with _currColor, and the
		// custom button takes the same tint. Otherwise _orgColor is matched against the presets to
		// pick the gradient sprite and the highlighted button, and a color matching none is
		// treated as custom with index 8.
		if (_isCustomColor && isRealChange) {
			
			_foregroundSlider.SetActive(true);
			UISprite foreSliderClone = _foregroundSlider.GetComponent<UISprite>();
			foreSliderClone.spriteName = "gradient-custom";
			foreSliderClone.color = _currColor;
			
			_orgOldColor = _orgColor;
			_orgColor = _currColor;
			
			UISprite unForeSlider = _brightnessSlider.transform.FindChild("Foreground").GetComponent<UISprite>();
			unForeSlider.spriteName = "gradient-under";
			_customColorBut.transform.GetComponent<UISprite>().color = foreSliderClone.color;
			
			
		} else {
			UISprite unForeSlider = _brightnessSlider.transform.FindChild("Foreground").GetComponent<UISprite>();
			_foregroundSlider.SetActive(false);
			if(_orgColor == Color.white){
				nameColor = "gradient-white";
				indexColor = 0;
			}
			else if(_orgColor == Color.black){
				nameColor = "gradient-black";
				indexColor = 7;
			}
			else if(_orgColor == Color.red){
				nameColor = "gradient-red";
				indexColor = 1;
			}
			else if(_orgColor == Color.blue){
				nameColor = "gradient-blue";
				indexColor = 5;
			}
			else if(_orgColor == Color.green){
				nameColor = "gradient-green";
				indexColor = 4;
			}
			else if(_orgColor == Color.yellow){
				indexColor = 3;
				nameColor = "gradient-yellow";
			}
			else if(_orgColor == new Color ((float)255/255, (float)128/255 , (float)0/255)){
				indexColor = 2;
				nameColor = "gradient-orange";
			}
			else if(_orgColor == new Color ((float)255/255,  (float)0/255 ,(float)255/255)){
				indexColor = 6;
				nameColor = "gradient-purple";
			}
			else {
				_foregroundSlider.SetActive(true);
				indexColor = 8;
				UISprite foreSliderClone = _foregroundSlider.GetComponent<UISprite>();
				foreSliderClone.spriteName = "gradient-custom";
				foreSliderClone.color = _currColor;
				unForeSlider.spriteName = "gradient-under";
				_customColorBut.GetComponent<UISprite>().color = foreSliderClone.color;
				SceneManager.share.toggleAllColorButtons (_colorButtons [indexColor]);
				
				return;
			}
			SceneManager.share.toggleAllColorButtons (_colorButtons [indexColor]);
			unForeSlider.spriteName = unForeSlider.atlas.GetSprite(nameColor).name;
			
			// Alpha 0 hides the custom button's tint while a preset is active.
			_customColorBut.GetComponent<UISprite>().color = new Color (255, 255, 255, 0);
			
		}
		
	}
	
	
	
	
	public void setMiddleThumb(){
		// Centers the thumb: band 0.3..0.8 has midpoint 0.55, which is percent 0.5, so the slider
		// is set to 0.5.
		_brightnessSlider.GetComponent<UISlider> ().sliderValue =  1 - convertBrightToPercent((_minBright + _maxBright)/2);
	}
	
	//from CameraControl , when user change color in photoCamera, need to change corresponding
	public void  returnCustomColorFRomCamera(Color custom){
		
		// Photo-picked colors are forced into custom mode and set to brightness 0.55 before
		// painting, which is the middle of the 0.3..0.8 band used for colors other than black and
		// white.
		turnOnPainter ();
		_isCustomColor = true;
		enablePaintSlider (true);
		custom = changeColorBrightnessToMiddle(HSBColor.roundColorBlack(custom));
		Debug.Log ("color from photo after change " + custom);
		setColorCar (custom,true);
		
		changeBrightnessSlider (true);
		indexColor = 8;
		SceneManager.share.toggleAllColorButtons (_colorButtons [indexColor]);
		// Undo records before/after triples of material color, brightness and preset color;
		// _oldBrightness then advances so that the next record starts from here.
		UndoSystem.recordColorPaintChanges (new ColorChange(_oldColor, _oldBrightness, _orgOldColor),new ColorChange(_currColor, _brightness, _orgColor));
		_oldBrightness = _brightness;
		_isCheckSlider = true;
	}
	
	//transform color and bright
	public Color transformHSBColor(Color color, float brightness){
		HSBColor hsv = HSBColor.FromColor (color);
		hsv.b = brightness;
		return hsv.ToColor ();
	}
	private float getBrightnessFromColor(Color color){
		return HSBColor.FromColor(HSBColor.roundColor (color)).b;
	}
	
	/// <summary>
	/// Inverse of convertPercentToBright; it divides by the band width, which updateRangeBright
	/// sets to 0.3 or 0.5. Brightness outside the band gives a percent outside 0..1.
	/// </summary>
	private float convertBrightToPercent(float bright){
		return (bright - _minBright) / (_maxBright - _minBright);
	}
	
	private float convertPercentToBright(float percent){
		return percent * (_maxBright - _minBright) + _minBright;
	}

	private Color changeColorBrightnessToMiddle(Color color){
		HSBColor hsv = HSBColor.FromColor(color);

		hsv.b = 0.55f;

		return HSBColor.ToColor (hsv);
	}

	/// <summary>
	/// Unless paintFromNative is set, the button stays hidden whatever enable is; enablePaintSlider
	/// does the same for the slider.
	/// </summary>
	public void enablePaintButton(bool enable){
		if (paintFromNative) {
			_paintBut.SetActive (enable);
		}
		else {
			_paintBut.SetActive(false);
		}
	}
	public void enablePaintSlider(bool enable){
		if (paintFromNative) {
			_brightnessSlider.SetActive (enable);
		}
		else {
			_brightnessSlider.SetActive(false);
		}
	}
}
