using UnityEngine;

/// <summary>
/// A colour as hue, saturation, brightness and alpha, each in 0..1 (HSV).
/// </summary>
public struct HSBColor {
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor(float h, float s, float b, float a){
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public static HSBColor FromColor(Color color){
		float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
		float min = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
		float delta = max - min;
		float hue = 0;
		if(delta > 0){
			if(max == color.r)
				hue = (color.g - color.b) / delta;
			else if(max == color.g)
				hue = (color.b - color.r) / delta + 2;
			else
				hue = (color.r - color.g) / delta + 4;
			hue /= 6;
			if(hue < 0)
				hue += 1;
		}
		return new HSBColor(hue, max > 0 ? delta / max : 0, max, color.a);
	}

	public static Color ToColor(HSBColor hsb){
		float v = hsb.b;
		if(hsb.s <= 0)
			return new Color(v, v, v, hsb.a);
		float sector = Mathf.Repeat(hsb.h, 1) * 6;
		int i = (int)sector;
		float f = sector - i;
		float p = v * (1 - hsb.s);
		float q = v * (1 - hsb.s * f);
		float t = v * (1 - hsb.s * (1 - f));
		switch(i){
		case 0: return new Color(v, t, p, hsb.a);
		case 1: return new Color(q, v, p, hsb.a);
		case 2: return new Color(p, v, t, hsb.a);
		case 3: return new Color(p, q, v, hsb.a);
		case 4: return new Color(t, p, v, hsb.a);
		default: return new Color(v, p, q, hsb.a);
		}
	}

	public Color ToColor(){
		return ToColor(this);
	}

	// r, g and b to the nearest 1/255 step, so a colour read back compares equal to its preset.
	public static Color roundColor(Color color){
		return new Color(Mathf.Round(color.r * 255) / 255, Mathf.Round(color.g * 255) / 255, Mathf.Round(color.b * 255) / 255, color.a);
	}

	// As roundColor, and a colour with r, g and b all 0.05 or less becomes black (checked before
	// rounding, which would lift 0.05 to 13/255).
	public static Color roundColorBlack(Color color){
		if(color.r <= 0.05f && color.g <= 0.05f && color.b <= 0.05f)
			return Color.black;
		return roundColor(color);
	}
}
