/*
 * Holds one colour edit as a serializable record. The record stores either where and with what
 * colour a texture or object was painted, with optional old and new vertex-colour tables, or a
 * colour with its brightness and original colour. Each constructor fills one of these sets, and
 * the fields it skips keep their defaults, such as null references and zero vectors.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class ColorChange
{
	private Vector2 _position;
	private Color _colorApplied;
	private Color _colorOriginal;
	private float _brightness;
	
	private Texture2D _textureApplied;
	private GameObject _objectApplied;
	
	/// <summary>
	/// Both tables are stored by reference as they are passed in, and their keys and values are
	/// untyped.
	/// </summary>
	private Hashtable _oldVertexColor;
	private Hashtable _newVertexColor;
	
	public ColorChange (Vector2 pos, Color col, Texture2D tex, GameObject objectApplied)
	{
		ColorApplied = col;
		Position = pos;
		TextureApplied = tex;
		ObjectApplied = objectApplied;
	}

	public ColorChange (Vector2 pos, Color col, Texture2D tex, GameObject objectApplied,
	                    Hashtable oldVertexLevel,
	                    Hashtable newVertexLevel)
	{
		ColorApplied = col;
		Position = pos;
		TextureApplied = tex;
		ObjectApplied = objectApplied;
		OldVertexColor = oldVertexLevel;
		NewVertexColor = newVertexLevel;
	}
	
	/// <summary>
	/// This form leaves position, texture, object and the vertex tables unset.
	/// </summary>
	public ColorChange (Color col,float brightness,Color orgColor)
	{
		ColorApplied = col;
		Brightness = brightness;
		ColorOriginal = orgColor;
	}

	public Hashtable OldVertexColor {
		get {
			return _oldVertexColor;
		}
		set {
			_oldVertexColor = value;
		}
	}

	public Hashtable NewVertexColor {
		get {
			return _newVertexColor;
		}
		set {
			_newVertexColor = value;
		}
	}

	public GameObject ObjectApplied {
		get {
			return _objectApplied;
		}
		set {
			_objectApplied = value;
		}
	}

	public Texture2D TextureApplied {
		get {
			return _textureApplied;
		}
		set {
			_textureApplied = value;
		}
	}

	public Color ColorApplied {
		get {
			return _colorApplied;
		}
		set {
			_colorApplied = value;
		}
	}

	public Vector2 Position {
		get {
			return _position;
		}
		set {
			_position = value;
		}
	}

	public float Brightness {
		get {
			return _brightness;
		}
		set {
			_brightness = value;
		}
	}

	public Color ColorOriginal {
		get {
			return _colorOriginal;
		}
		set {
			_colorOriginal = value;
		}
	}
}
