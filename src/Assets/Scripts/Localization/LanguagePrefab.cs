/*
 * MonoBehaviour holding the font, material and texture arrays that LanguageManager.Init loads from
 * Resources.
 */
using System;using UnityEngine;

public class LanguagePrefab : MonoBehaviour
{
	public LanguageFont[]		fonts;		
	public LanguageMaterial[]	materials;
	public LanguageTexture[]	textures;

	public int					fontsCount;
	public int					materialsCount;
	public int					texturesCount;

	/// <summary>
	/// Caches array lengths as search bounds and initializes each font; all three arrays must be
	/// assigned, since Length is read on each.
	/// </summary>
	public void Init()
	{
		fontsCount		= fonts.Length;
		materialsCount	= materials.Length;
		texturesCount	= textures.Length;
		
		for (int i = 0; i < fontsCount; i++)
		{
			fonts[i].Init();
		}
	}
}
