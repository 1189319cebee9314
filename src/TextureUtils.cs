/*
 * Static texture helpers for capturing camera output, recolouring, compositing, scaling and
 * saving. Most copy a texture's pixels into a Color array with GetPixels, edit the array, then
 * write it back with SetPixels and Apply, which uploads the change. Some edit the given texture in
 * place, while others return a new one. Pixel arrays run row by row from the bottom-left, and the
 * index arithmetic below relies on that order.
 */
using UnityEngine;
using System.IO;
using System;

public class TextureUtils{
	
	public static Texture2D CaptureScreenShot (int scale = 1)
	{
		Camera cam = Camera.mainCamera;
		
		// The output is scale times the screen size. ReadPixels copies from the active render
		// target, so the temporary RenderTexture is made active first and reset before it is
		// destroyed.
		int picW = scale * Screen.width;
        int picH = scale * Screen.height;
        RenderTexture r = new RenderTexture(picW, picH, 24);
        RenderTexture.active = r;
        cam.targetTexture = r;
        Texture2D t = new Texture2D(picW, picH, TextureFormat.RGB24, false);
        cam.Render();
        t.ReadPixels(new Rect(0, 0, picW, picH), 0, 0);
        RenderTexture.active = null;
        cam.targetTexture = null;
        UnityEngine.Object.Destroy(r);
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		return t;
	}
	
	public static Texture2D CaptureScreenShot (int picW, int picH, Camera virtualCam)
    {
		
		// This follows the same steps with a camera and size given by the caller. Afterwards the
		// camera's targetTexture is null, whatever it was before.
		RenderTexture r = new RenderTexture (picW, picH, 24);		
		RenderTexture.active = r;
        virtualCam.targetTexture = r;
        Texture2D t = new Texture2D(picW, picH, TextureFormat.RGB24, false);
        virtualCam.Render();
		t.ReadPixels(new Rect(0, 0, picW, picH), 0, 0);
		RenderTexture.active = null;
        virtualCam.targetTexture = null;
        UnityEngine.Object.Destroy(r);
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		return t;
	}	
	
	public static void Multiply(Texture2D texRGBA, Color color){
		
		Color[] colorSrc = texRGBA.GetPixels();
		
		for(int i = 0 ; i < colorSrc.Length; i ++){
			// Only pixels exactly equal to color change, and each becomes color times itself per
			// channel. For example, (0.5,0.5,0.5,1) becomes (0.25,0.25,0.25,1).
			if(colorSrc[i] == color){
				colorSrc[i] = colorSrc[i] * color;
			}
		}
		
		texRGBA.SetPixels(colorSrc);
        texRGBA.Apply();
	}

	public static void ReplaceColor (Texture2D texRGBA, Color[] colorpattern, Color[] replace)
	{

		Color[] colorSrc = texRGBA.GetPixels ();
		int length = colorSrc.Length;
		int lengthcolor = colorpattern.Length;
		for (int i = 0; i < length; i ++) {
				
			// Patterns are tested in order against the already-updated pixel, so replacements
			// chain. With patterns red, blue and replacements blue, green, a red pixel ends green.
			// replace must be at least as long as colorpattern.
			for (int j = 0; j < lengthcolor; j ++) {
					
				if (colorSrc [i] == colorpattern [j]) {
					colorSrc [i] = replace [j];
				}
			}
		}
		texRGBA.SetPixels (colorSrc);
		texRGBA.Apply ();
	}
	
	public static Texture2D ReplaceColorWithoutAlpha(Texture2D texRGBA, Color[] colorpattern, Color[] replace){
		Color[] colorSrc = texRGBA.GetPixels ();
		
		int length = colorSrc.Length;
		int lengthcolor = colorpattern.Length;
		for (int i = 0; i < length; i ++) {
			
			for (int j = 0; j < lengthcolor; j ++) {
					
				// Alpha is ignored when matching, but the replacement's alpha is written.
				if (colorSrc [i].r == colorpattern [j].r
					&& colorSrc [i].g == colorpattern [j].g
					&& colorSrc [i].b == colorpattern [j].b) {
					colorSrc [i] = replace [j];
				}
			}
		}
		texRGBA.SetPixels(colorSrc);
		texRGBA.Apply ();
		return texRGBA;
	}
	
	public static Texture2D Convert2TextureRGBA32(Texture2D texRGB24, Color[] colorpattern, Color[] replace){
		// The result goes into a new ARGB32 texture of the same size, and the source texture is
		// not written.
		Texture2D intermediate = new Texture2D(texRGB24.width, texRGB24.height, TextureFormat.ARGB32, false);
		
		Color[] colorSrc = texRGB24.GetPixels ();
		
		int length = colorSrc.Length;
		int lengthcolor = colorpattern.Length;
		for (int i = 0; i < length; i ++) {
			
			for (int j = 0; j < lengthcolor; j ++) {
					
				if (colorSrc [i] == colorpattern [j]) {
					colorSrc [i] = replace [j];
				}
			}
		}
		intermediate.SetPixels(colorSrc);
		intermediate.Apply ();
		return intermediate;
		
	}
	
	public static void DrawTexture (ref Texture2D dst, Texture2D src)
	{
		Color[] colorSrc = src.GetPixels();
		Color[] colorDst = dst.GetPixels();
		
		int length = colorSrc.Length;
		Color color;
		for (int i = 0; i < length; i ++) {
			color = colorSrc[i];
			// Any nonzero alpha overwrites the destination pixel fully, with no blending. src must
			// not have more pixels than dst.
			if(color.a > 0) {
				colorDst[i] = color;
			}
		}
		dst.SetPixels(colorDst);
		dst.Apply ();		
	}
	
	public static void SaveTextureToFile (string file, Texture2D tex)
	{
		byte[] data;
		// The pixels, the size and 80 go to JPGEncoder, and its bytes replace any existing file at
		// that path.
		JPGEncoder enc = new JPGEncoder(tex.GetPixels(),tex.width,tex.height,80);
		enc.doEncoding();
		data = enc.GetBytes();
		Debug.Log("File saved as: " + file);
		File.WriteAllBytes(file,data);
	}
	
	/// <summary>
	/// Takes its size from the base texture and lays the copy texture over it by the copy's alpha:
	/// the base shows where the copy is transparent; indices past the copy texture stay at zero colour.
	/// </summary>
	public static Texture2D CombineTextures (Texture2D aBaseTexture, Texture2D aToCopyTexture)
	{
		int w = aBaseTexture.width;
		int h = aBaseTexture.height;		
		Texture2D texture = new Texture2D (w, h, TextureFormat.ARGB32, false);		
		Color[] baseColors = aBaseTexture.GetPixels ();
		Color[] copyColors = aToCopyTexture.GetPixels ();
		Color[] resultColors = new Color[baseColors.Length];
		int length = baseColors.Length;
		for (int i = 0; i < length; i++) {			
			if(i < copyColors.Length){
				// This mixes by the copy's alpha, so an alpha of 0.25 gives 75% base and 25% copy.
				resultColors [i] = Color.Lerp (baseColors [i], copyColors [i], copyColors [i].a);
			}			
		}		
		texture.SetPixels (resultColors);		
		texture.Apply (false);
		
		return texture;
	}
	
	public static Texture2D ScaleTexture (Texture2D source, int targetWidth, int targetHeight)
	{
		Texture2D result = new Texture2D (targetWidth, targetHeight, source.format, true);
		Color[] rpixels = result.GetPixels (0);
		// Both increments reduce to 1/targetWidth and 1/targetHeight, so each output pixel samples
		// the source at its column and row as fractions. For a 4x4 target, px 6 is column 2, row
		// 1, and is sampled at (0.5, 0.25).
		float incX = (1.0f / source.width)*((float)source.width / targetWidth);
		float incY = (1.0f / source.height)*((float)source.height / targetHeight);
		for (int px = 0; px < rpixels.Length; px++) {
			rpixels [px] = source.GetPixelBilinear (incX * ((float)px % targetWidth), incY * Mathf.Floor ((float)(px / targetWidth)));
			
		}
		result.SetPixels (rpixels, 0);
		// Apply also rebuilds the mip levels from level 0, the only level filled, because result
		// was created with mipmaps.
		result.Apply ();
		return result;
	}
	
	public static Texture2D AddBackgroundToTextures (int startX, int startY, int sizeWidth, int sizeHeight, Color bg_color, Texture2D aToCopyTexture)
	{
		Texture2D texture = new Texture2D (sizeWidth, sizeHeight, TextureFormat.ARGB32, false);
		Color[] copyColors = aToCopyTexture.GetPixels ();
		Color[] resultColors = new Color[sizeWidth * sizeHeight];
		
		for (int i = 0; i < resultColors.Length; i++)
			resultColors [i] = bg_color;			
		
		// This is the start index of the copy's bottom row, with startY counted from the top edge.
		// On a 100x100 canvas, a 20x10 copy with startX 5 and startY 30 starts at 6005, which is
		// row 60, column 5. The copy then fills rows 60 to 69, leaving 30 rows above it, and it
		// must fit inside the canvas.
		int Y = startX + sizeWidth * (sizeHeight - startY - aToCopyTexture.height); 
		for (int i = 0; i < aToCopyTexture.height; i++) {
			for (int j = 0; j < aToCopyTexture.width; j++) {
				resultColors [Y] = copyColors [i * aToCopyTexture.width + j];				
				Y++;
			}
			// This skips the rest of the current canvas row and returns to column startX on the
			// next row.
			Y = Y + (sizeWidth - aToCopyTexture.width);						
		}
		texture.SetPixels (resultColors);
		texture.Apply (false);
		return texture;
	}
	
}
