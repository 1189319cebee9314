// Stand-in for NGUI: the sprite, atlas, slider and button-tween members the scripts use; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UISprite : MonoBehaviour {
	public enum Type { Simple, Sliced, Tiled }
	public virtual Type type { get { return Type.Simple; } }
	public string spriteName;
	public UIAtlas atlas;
	public Color color = Color.white;
}

public class UISlicedSprite : UISprite {
	public override Type type { get { return Type.Sliced; } }
}

public class UIAtlas : MonoBehaviour {
	public class Sprite { public string name; }
	// The sprite names the scene gives the atlas.
	public List<string> spriteNames = new List<string>();
	public Sprite GetSprite(string name) {
		return spriteNames.Contains(name) ? new Sprite { name = name } : null;
	}
}

public class UISlider : MonoBehaviour {
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	float rawValue = 1f;
	// Clamped to 0..1; a change is sent to the receiver with the new value.
	public float sliderValue {
		get { return rawValue; }
		set {
			float val = Mathf.Clamp01(value);
			if (val == rawValue) return;
			rawValue = val;
			if (eventReceiver != null) eventReceiver.SendMessage(functionName, val);
		}
	}
}

public class UIButtonTween : MonoBehaviour {
	// Plain: no animation here.
	public void Play(bool forward) {}
}
