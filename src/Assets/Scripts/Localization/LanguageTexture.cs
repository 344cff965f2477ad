/*
 * Pairs a name with a Texture2D; GetTexture finds it by name, ignoring case, in the prefab's
 * textures array.
 */
using System.Xml.Serialization;

using UnityEngine;

[System.Serializable]
public class LanguageTexture
{
	public string			name;
	public Texture2D		texture;	

	public LanguageTexture()
	{
	
	}

	public LanguageTexture(string pName, Texture2D pTexture)
	{
  		name				= pName;
  		texture 			= pTexture;
	}
}
