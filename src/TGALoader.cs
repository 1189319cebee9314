/*
 * Reads a TGA file's pixel bytes into a new Texture2D. The 18-byte header is read field by field
 * and the image ID and colour map are skipped. Image types 0, 1, 3, 9, 10 and 11 are rejected with
 * a log message and null, and any other type is read as BGR or BGRA bytes, row by row.
 */
using UnityEngine;
using System.IO;
public class TGALoader : MonoBehaviour {

	public static Texture2D LoadTGA(string TGAFile)
	{				
		// BinaryReader reads the two-byte fields little-endian, as TGA stores them, and the using
		// block closes the file on every return, the rejections included.
		using(BinaryReader r = new BinaryReader(File.Open(TGAFile, FileMode.Open)))
		{					
			byte idLength = r.ReadByte();
			byte colorMapType = r.ReadByte();
			byte imageType = r.ReadByte();
			short colorMapOrigin = r.ReadInt16();
			short colorMapLength = r.ReadInt16();
			byte colorMapDepth = r.ReadByte();
			short xOrigin = r.ReadInt16();
			short yOrigin = r.ReadInt16();
			short width = r.ReadInt16();
			short height = r.ReadInt16();
			byte bitDepth = r.ReadByte();
			byte descriptor = r.ReadByte();
			// The image ID and any colour map come before the pixel data.
			r.BaseStream.Seek(idLength + (colorMapType == 1 ? colorMapLength * ((colorMapDepth + 7) / 8) : 0), SeekOrigin.Current);
			
			// Unsupported image types are logged and give no texture.
			if(imageType==0){
				Debug.Log("Unsupported TGA file! No image data");
				return null;
			}else{
				if(imageType == 3|imageType == 11){
					Debug.Log("Unsupported TGA file! Not truecolor");
					return null;
				}else{
					if(imageType == 1|imageType == 9|imageType == 10){
						Debug.Log("Unsupported TGA file! Colormapped");
						return null;
					}
				}
			}
			
			Texture2D tex = new Texture2D(width, height);
			
			// Rows are filled from y = 0, which is the bottom row of a Texture2D.
			for( int y = 0; y <= tex.height-1; y++)
				for( int x = 0; x <= tex.width-1; x++)
				{
					// A 32-bit pixel carries alpha as its fourth byte; any other depth is read as
					// 3 bytes with alpha 1. Each byte is divided by 255, so 255 becomes 1.0.
					if(bitDepth == 32)
					{
						float blue = System.Convert.ToSingle(r.ReadByte());
						float green = System.Convert.ToSingle(r.ReadByte());
						float red = System.Convert.ToSingle(r.ReadByte());
						float alpha = System.Convert.ToSingle(r.ReadByte());
						alpha /= 255;
                        green /= 255;
                        blue /= 255;
                        red /= 255;
						Color col = new Color(red,green,blue,alpha);
                        tex.SetPixel(x,y,col);
					}
					else
					{
					
						float blue = System.Convert.ToSingle(r.ReadByte());
						float green = System.Convert.ToSingle(r.ReadByte());
						float red = System.Convert.ToSingle(r.ReadByte());
						green /= 255;
                        blue  /= 255;
                        red   /= 255;
						Color col = new Color(red,green,blue,1);
                        tex.SetPixel(x,y,col);
					}
						
				}
			tex.Apply();			
			return tex;
		}
	}

	
}
