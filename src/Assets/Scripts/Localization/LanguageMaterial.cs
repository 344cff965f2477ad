/*
 * Pairs a name with a Material; GetMaterial finds it by name, ignoring case, in the prefab's
 * materials array.
 */
using System.Xml.Serialization;

using UnityEngine;

[System.Serializable]
public class LanguageMaterial
{
	public string		name;
	public Material		material;	

	public LanguageMaterial()
	{
	
	}

	public LanguageMaterial(string pName, Material pMaterial)
	{
  		name				= pName;
  		material 			= pMaterial;
	}
}
