/*
 * Localized sprite entry whose texture field names a LanguageTexture in the prefab; Sprite_Set
 * finds it by name.
 */
using System.Xml.Serialization;

using UnityEngine;

public class LanguageSprite
{
	public string			name;
	public string			value;
	public string			texture;

	public LanguageSprite()
	{
	
	}
	
	public LanguageSprite(string pName, string pValue, string pTexture)
	{
   		name				= pName;
   		value 				= pValue;
   		texture 			= pTexture;
	}

	/// <summary>
	/// Includes all three fields.
	/// </summary>
	public override string ToString ()
	{
		return "LanguageSprite : {name=" + name + "; value=" + value + "; texture=" + texture + "}";
	}
}
