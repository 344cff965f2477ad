/*
 * Holds one localized packed sprite: a material name, frame geometry (UVs, offsets, scale) and
 * display size. PackedSprite_Set finds the material by materialName, builds a SPRITE_FRAME through
 * GetSpriteFrame and applies width and height.
 */
using System.Xml.Serialization;

using UnityEngine;

public class LanguagePackedSprite
{
	public string			name;
	public string			value;
	
	public float			width;
	public float			height;

	public string			materialName;
	
	public Rect				uvs;
	public Vector2			bottomRightOffset;
	public Vector2			topLeftOffset;
	public Vector2			scaleFactor;

	public LanguagePackedSprite()
	{

	}
	
	public LanguagePackedSprite(string pName, string pValue, 
		float pWidth, float pHeight, 
		string pMaterialName, Rect pUVs, Vector2 pBottomRightOffset, Vector2 pTopLeftOffset, Vector2 pScaleFactor)
	{
   		name				= pName;
   		value 				= pValue;
		
		width				= pWidth;
		height				= pHeight;

		materialName		= pMaterialName;

		uvs					= pUVs;
		bottomRightOffset	= pBottomRightOffset;
		topLeftOffset		= pTopLeftOffset;
		scaleFactor			= pScaleFactor;
	}

	/// <summary>
	/// Copies only UVs, offsets and scale into a new frame; size and names stay on this object.
	/// </summary>
	public SPRITE_FRAME GetSpriteFrame()
	{
		return new SPRITE_FRAME ()
        {
            bottomRightOffset = this.bottomRightOffset,
            topLeftOffset = this.topLeftOffset,
            scaleFactor = this.scaleFactor,
            uvs = this.uvs
        };
	}

	/// <summary>
	/// Leaves out offsets and scale factor.
	/// </summary>
	public override string ToString ()
	{
		return "LanguagePackedSprite : {name=" + name + "; value=" + value + "; width=" + width + "; height=" + height + "; materialName=" + materialName + "; uvs=" + uvs.ToString() + "}";
	}
}
