using UnityEngine;

/// <summary>
/// Tiled sprite is very similar to a regular sprite, but instead of stretching the sprite it tiles it.
/// </summary>

[ExecuteInEditMode]
public class UITiledSprite : UISlicedSprite
{
	/// <summary>
	/// Only the reported type differs from the sliced sprite this class extends.
	/// </summary>
	public override Type type { get { return Type.Tiled; } }
}
