/*
 * Pairs a glyph map with a material that is loaded lazily from Resources by path. Init must run
 * before font is used, because it builds the SpriteFont from map. UnloadMaterial releases the
 * material, so the next GetMaterial call loads it again.
 */
using UnityEngine;

[System.Serializable]
public class LanguageFont
{
    public string name;
    public string materialResourcePath;
	public TextAsset map;
	
	private Material _material;
	[HideInInspector]
	public SpriteFont font;
	
	public LanguageFont () {
		
	}
	
	public LanguageFont(string pName, Material pMaterial, TextAsset pMap) {
		name 		= pName;
		_material	= pMaterial;
		map			= pMap;
	}
	
	public void Init() {
		font = new SpriteFont(map);
	}
	
	public Material GetMaterial() {
		if (_material == null)
        {
            _material = Resources.Load(materialResourcePath) as Material;
        }
		
		return _material;
	}
	
	public void UnloadMaterial() {
        if (_material != null)
        {
			Resources.UnloadAsset(_material);
			_material = null;
		}
	}
}
