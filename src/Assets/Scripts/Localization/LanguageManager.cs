/*
 * Keeps all localization state in static fields: the loaded Language objects, the active one, the
 * font/material/texture prefab, the language file entries and the registered runtime assets. Init
 * must run before any font, material or texture lookup, and SetData before any call that reads the
 * entries, since both fields are read without checks. A language is chosen by SetInitialLanguage
 * or Set(string): a loaded language is matched by name, or else its file entry is found, the XML
 * is loaded and added. Set(Language) then makes it active, saves its name to the profile, unloads
 * font materials and refreshes runtime assets.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;

using UnityEngine;

public class LanguageManager
{
	private const string	LOG_NAME			= "LANGUAGES : ";

	// Public const.
	public const string		EXTERNAL_PATH		= "Languages/";

	// Public attributs / properties accessors.
	public static List<Language>	languages		= new List<Language>();		// Available languages.
	/// <summary>
	/// Set by Add for the first language added or a default one, and by Set(Language).
	/// String_GetValue, PackedSprite_Get, Sprite_Get and String_Testify read it directly, so a
	/// language must be active before they run.
	/// </summary>
	public static Language			language;										// Active language.

	// Private attributs.
	private static bool						debug			= true;
	/// <summary>
	/// Prefab component whose cached counts bound the font, material and texture searches.
	/// </summary>
	private static LanguagePrefab			asset;

	/// <summary>
	/// Objects refreshed after every Set(Language); Assets_Runtime_Add skips duplicates.
	/// </summary>
	private static List<ILanguageRuntimeAsset>	assetRuntime	= new List<ILanguageRuntimeAsset>();
	/// <summary>
	/// Language file entries from SetData, matched by languageName and flagged by isDefault.
	/// </summary>
	public static List<LanguageFileData>		data;

	/// <summary>
	/// Empties languages but leaves language as it was, so after a re-Init a newly added language
	/// only becomes active if Add is called with pDefault true or Set is called.
	/// </summary>
	public static void Init()
	{
		languages		= new List<Language>();
		asset			= (Resources.Load("settings_localization") as GameObject).GetComponent<LanguagePrefab>();
		asset.Init();
	}

	public static void Dispose()
	{
		
	}

	public static void Update()
	{
	
	}

	/// <summary>
	/// Parse runs before the language is stored; the first language added becomes active and its
	/// debug flag is copied.
	/// </summary>
	public static void				Add(Language pLanguage)
	{
        pLanguage.Parse();
		languages.Add(pLanguage);
        if (LanguageManager.language == null)
		{
			LanguageManager.language	= pLanguage;
			debug						= LanguageManager.language.debug;
		}
	}

	/// <summary>
	/// Overrides the active language without calling Set(Language), so the profile, font materials
	/// and runtime assets are not updated here.
	/// </summary>
	public static void Add(Language pLanguage, bool pDefault)
	{
		Add(pLanguage);
		if (pDefault)
		{
			LanguageManager.language	= pLanguage;
			debug						= LanguageManager.language.debug;
		}
	}

	/// <summary>
	/// Linear search of the first fontsCount fonts, lowering both names; returns the first match or
	/// null.
	/// </summary>
	public static LanguageFont		GetFont(string pName)
	{
		LanguageFont lFont = null;
		for (int i = 0; i < asset.fontsCount; i++)
		{
			if (asset.fonts[i].name.ToLower() == pName.ToLower())
			{
				lFont = asset.fonts[i];
				break;
			}
		}
		return lFont;
	}

	public static LanguageMaterial	GetMaterial(string pName)
	{
		LanguageMaterial lMaterial = null;
		for (int i = 0; i < asset.materialsCount; i++)
		{
			if (asset.materials[i].name.ToLower() == pName.ToLower())
			{
				lMaterial = asset.materials[i];
				break;
			}
		}
		return lMaterial;
	}

	public static LanguageTexture	GetTexture(string pName)
	{
		LanguageTexture lTexture = null;
		for (int i = 0; i < asset.texturesCount; i++)
		{
			if (asset.textures[i].name.ToLower() == pName.ToLower())
			{
				lTexture = asset.textures[i];
				break;
			}
		}
		return lTexture;
	}


	/// <summary>
	/// Returns false only when neither a loaded language nor a file entry matches the name.
	/// </summary>
	public static bool Set(string xLanguageName)
	{
		Language lFound = null;
		// No break, so if two loaded languages share a name ignoring case, the later one wins.
		for (int i = 0; i < languages.Count; i++)
		{
			if (String.Compare(languages[i].name, xLanguageName, true) == 0)
			{
				lFound = languages[i];
			}
		}
		
		if (lFound == null)
		{
			LanguageFileData lData = GetData(xLanguageName);
			if (lData != null)
			{
				// Loads by the entry's name field, which GetData does not match against; only
				// languageName is used to find the entry.
				lFound = Load(lData.name);
				Add(lFound, lData.isDefault);
			}
		}
        if (lFound != null)
        {
			Set(lFound);
			return true;
        }

		return false;
	}

	/* Name : Set
	 * Desc : Represent a complete languge
	 */
	public static void			Set(Language oLanguage)
	{
		language	= oLanguage;

		// Saving the name lets SetInitialLanguage pick this language first on the next start.
		Managers.Profile.Settings_SetLanguage(language.name);

		debug		= language.debug;
		
        // Loops over fonts.Length rather than the cached fontsCount.
        for (int i = 0; i < asset.fonts.Length; i++)
        {
			asset.fonts[i].UnloadMaterial();
        }

		Assets_Runtime_Refresh();
	}

	/// <summary>
	/// For the two localization build targets on Windows or OSX (player or editor), reads the XML
	/// from disk under EXTERNAL_PATH; otherwise reads the TextAsset "Localization/&lt;name&gt;"
	/// from Resources. The result is not parsed here; Add does that.
	/// </summary>
	public static Language			Load(string xName)
	{
		XmlSerializer		lXmlSerializer;
		FileStream			lFStream;
		TextAsset			lTextAsset				= null;
		Language			lLanguage				= null;

		if (BuildSettings.BuildTarget == HVBuildTarget.LocalizationOSX || BuildSettings.BuildTarget == HVBuildTarget.LocalizationPC)
		{
			if (Application.platform == RuntimePlatform.WindowsPlayer ||
				Application.platform == RuntimePlatform.WindowsEditor ||
				Application.platform == RuntimePlatform.OSXPlayer ||
				Application.platform == RuntimePlatform.OSXEditor)
			{
				lXmlSerializer		= new XmlSerializer(typeof(Language));
				// FileMode.Open throws if the file is missing, before the try block is entered.
				lFStream			= new FileStream(EXTERNAL_PATH + "/" + xName + ".xml", FileMode.Open);		// Load from external.

				// The finally closes the stream even if deserialization throws; the exception
				// still propagates to the caller.
				try
				{
					lLanguage		= lXmlSerializer.Deserialize(lFStream) as Language;
				}
				finally
				{
					lFStream.Close();
				}
				lFStream			= null;
				
				return lLanguage;
			}
		}

		lTextAsset					= Resources.Load("Localization/" + xName, typeof(TextAsset)) as TextAsset;

		lXmlSerializer				= new XmlSerializer(typeof(Language));
		
		lLanguage					= lXmlSerializer.Deserialize(new MemoryStream(lTextAsset.bytes)) as Language;

		return lLanguage;
	}

	// Language data
	public static void				SetData(LanguageFileData[] pData)
	{
		data				= new List<LanguageFileData>(pData);
	}

	/// <summary>
	/// First entry whose languageName matches ignoring case, or null.
	/// </summary>
	public static LanguageFileData	GetData(string pName)
	{
		LanguageFileData lData		= null;
		
		for (int i = 0; i < data.Count; i++)
		{
			if (data[i].languageName.ToLower() == pName.ToLower())
			{
				lData				= data[i];
				break;
			}
		}

		return lData;
	}

	/// <summary>
	/// Returns the first entry flagged isDefault, else the first entry. For entries English, French
	/// (default) and German (default), the result is "French".
	/// </summary>
	public static string GetDefaultLanguageName()
	{
		string lFirst;
		string lReturn;
		
		if (data.Count > 0)
		{
			lFirst			= data[0].languageName;
			lReturn			= lFirst;
			for (int i = 0; i < data.Count; i++)
			{
				if (data[i].isDefault)
				{
					lReturn	= data[i].languageName;
					break;
				}
			}
			return lReturn;
		}
		
		Debug.LogError("There are no languages available! PANIC!");
		return String.Empty;
	}

	/// <summary>
	/// Checks file entries, not loaded languages, using ordinal case-insensitive comparison.
	/// </summary>
	public static bool IsLanguageAvailable(string pName)
	{
		for (int i = 0; i < data.Count; i++)
		{
			if (String.Compare(data[i].languageName, pName, StringComparison.OrdinalIgnoreCase) == 0)
			{
				return true;
			}
		}
		return false;
	}

	/* Name : SetInitialLanguage
	 * Desc : Sets most suitable language from profile, system and localization fallback
	 */
	public static void SetInitialLanguage()
	{				
		string lTempLanguage = Managers.Profile.Settings_GetLanguage();
		if (IsLanguageAvailable(lTempLanguage))
		{
			Set(lTempLanguage);
			return;		// EARLY OUT
		}

		// The SystemLanguage enum name, such as "English", only matches an entry whose
		// languageName equals that name.
		lTempLanguage = Application.systemLanguage.ToString();
		if (IsLanguageAvailable(lTempLanguage))
		{
			Set(lTempLanguage);
			return;		// EARLY OUT
		}
		
		// Last fallback; the result of Set is ignored.
		lTempLanguage = GetDefaultLanguageName();
		Set(lTempLanguage);
	}

	/// <summary>
	/// Returns null when the key is missing, which String_TryGetValue relies on; in debug mode the
	/// text is masked by String_Testify.
	/// </summary>
	public static string String_GetValue(string pName)
	{
		string lValue = null;

		for (int i = 0; i < language.strings.Count; i++)
		{
			if (language.strings[i].name.ToLower() == pName.ToLower())
			{
				lValue	= debug ? String_Testify(language.strings[i].valueText) : language.strings[i].valueText;
				break;
			}
		}
		return lValue;
	}

	/// <summary>
	/// Matches loaded languages by code rather than name, never applies debug masking, and returns
	/// String.Empty when the language or key is missing.
	/// </summary>
	public static string String_GetValue(string pName, string pLanguageCode)
	{
		string lValue = String.Empty;
		Language lFound = null;
		for (int j = 0; j < languages.Count; j++)
		{
			if (String.Compare(languages[j].code, pLanguageCode, true) == 0)
			{
				lFound = languages[j];
				break;
			}
		}

		if (lFound != null)
		{
			for (int i = 0; i < lFound.strings.Count; i++)
			{
				if (String.Compare(lFound.strings[i].name, pName, true) == 0)
				{
					lValue = lFound.strings[i].valueText;
					break;
				}
			}
		}
		
		return lValue;
	}

	public static string String_TryGetValue(string pName)
	{
		string lValue = String_GetValue(pName);
		
		return (lValue != null) ? lValue : pName;
	}

	/// <summary>
	/// Dictionary lookup on the active language; null when no language is active or the key is
	/// absent.
	/// </summary>
	public static LanguageString String_Get(string pName)
	{
		LanguageString lString = null;
		if (language != null)
			language.stringDict.TryGetValue(pName, out lString);
		
		return lString;
	}

	/// <summary>
	/// When the key is missing, the text is left as is but the font template or default font is
	/// still applied.
	/// </summary>
	public static void String_SetSpriteText(string pName, ref SpriteText pText, Vector3 originalPosition)
	{
		LanguageString lString = String_Get(pName);
		if (lString != null)
		{
				pText.Text	= (debug ? String_Testify(lString.valueText) : lString.valueText).ToUpper();
		}

		FontTemplate_Set(pName, ref pText, originalPosition);
	}

	/// <summary>
	/// Keeps length, newlines and spaces, and replaces every other character with one from
	/// debugList, picked at random or by position, or with '*' when the list is empty. For "Hi you"
	/// and the list "ab" without random, positions 0,1,3,4,5 give a,b,b,a,b, so the result is "ab
	/// bab".
	/// </summary>
	public static string			String_Testify(string xValue)
	{
		string	rValue = String.Empty;
		char[] lChars = xValue.ToCharArray();
		
		for (int i = 0; i < lChars.Length; i++)
		{
			if ((lChars[i] != '\n') && (lChars[i] != ' '))
			{
				if (language.debugList != null && language.debugList.Length > 0)
				{
					if (language.debugRandom)
					{
						lChars[i] = language.debugList.ToCharArray()[UnityEngine.Random.Range(0, language.debugList.Length)];
					}
					else
					{
						lChars[i] = language.debugList.ToCharArray()[i % language.debugList.Length];
					}
				}
				else
				{
					lChars[i] = '*';
				}
			}
			rValue = rValue + lChars[i];
		}
		
		return rValue;
	}

	// Description : Quick reference to legacy SpriteTexts

	public static LanguagePackedSprite PackedSprite_Get(string pName)
	{
		LanguagePackedSprite lPackedSprite = null;
		for (int i = 0; i < language.packedSprites.Count; i++)
		{
			if (language.packedSprites[i].name.ToLower() == pName.ToLower())
			{
				lPackedSprite = language.packedSprites[i];
				break;
			}
		}
		return lPackedSprite;
	}

	/* Quick reference to local legacy motion tween packed sprites
	 * Assumes no change in size
	 */
	public static void PackedSprite_Set(string pName, ref SpriteRoot pSprite)
	{
		LanguagePackedSprite lPackedSprite = PackedSprite_Get(pName);
		if (lPackedSprite != null)
		{
			Material lMaterial					= GetMaterial(lPackedSprite.materialName).material;
			pSprite.SetMaterial(lMaterial);

			SPRITE_FRAME lFrame					= lPackedSprite.GetSpriteFrame();
			pSprite.SetFrameInfo(lFrame);

			pSprite.SetSize(lPackedSprite.width, lPackedSprite.height);
		}
        else if (BuildSettings.BuildType != HVBuildType.Publish)
        {
			Debug.LogWarning(LOG_NAME + "PackedSprite_Set : PackedSprite not found from name");
        }
	}

	// Description : Quick reference for LocalizedSprites

	public static LanguageSprite Sprite_Get(string pName)
	{
		LanguageSprite lSprite = null;
		for (int i = 0; i < language.sprites.Count; i++)
		{
			if (language.sprites[i].name.ToLower()== pName.ToLower())
			{
				lSprite = language.sprites[i];
				break;
			}
		}
		return lSprite;
	}

	/* Quick reference to resource loaded sprites
	 * NOTE - ASSUMES MATERIAL ALREADY ASSIGNED
	 * So it doesn't work if we have different materials/textures with same sprite name
	 */
	public static void Sprite_Set(string pName, ref Sprite pSprite)
	{
		var lSprite = Sprite_Get(pName);
		if (lSprite != null)
		{
			// Set sprite texture from hd/sd asset baseReferences
			Texture2D lTexture	= GetTexture(lSprite.texture).texture;
			pSprite.SetTexture(lTexture);
		}
        else
        {
			Debug.LogWarning(LOG_NAME + "Sprite_Set : Sprite not found from name " + pName);
        }
	}

	// Description : Quick reference to colors, offsets and sizes for LanguageString values
	public static LanguageFontTemplate FontTemplate_Get(string pName)
	{
		LanguageFontTemplate lFontTemplate = null;
		
		if (language != null)
			language.fontTemplateDict.TryGetValue(pName, out lFontTemplate);
		
		return lFontTemplate;
	}

	/// <summary>
	/// With a template, sets the font, layout and size, then offsets the position. The offset is
	/// template X/Y times lossyScale, added to originalPosition: (10,5,0) with X=2, Y=-1 at scale
	/// 0.5 gives (11,4.5,0). Starting from the caller's original position keeps repeated calls from
	/// piling up offsets. Without a template, only the language's defaultFont is set.
	/// </summary>
	public static void FontTemplate_Set(string pName, ref SpriteText pText, Vector3 originalPosition)
	{
		LanguageFontTemplate lFontTemplate	= FontTemplate_Get(pName);
		string lCurrentText;
		
		if (lFontTemplate != null)
        {
			// The text is captured before SetFont so it can be assigned again afterwards.
			lCurrentText			= pText.Text;
			
			LanguageFont lFont	= GetFont(lFontTemplate.fontName);
			pText.SetFont(lFont.font, lFont.GetMaterial());

			pText.multiline			= lFontTemplate.multiLine;
			pText.maxWidth			= lFontTemplate.maxWidth;
			pText.characterSpacing	= lFontTemplate.fontSpacing;
			pText.Text				= lCurrentText;							// Unity font change bug					
	
			pText.SetCharacterSize(lFontTemplate.fontSize);
			pText.SetLineSpacing(lFontTemplate.lineSpacing);
			pText.UpdateMesh();

			Vector3 lTransPosition	= originalPosition;
			lTransPosition.x		+= lFontTemplate.X * pText.transform.lossyScale.x;
			lTransPosition.y		+= lFontTemplate.Y * pText.transform.lossyScale.y;
			pText.transform.localPosition		= lTransPosition;
		}
        else
        {
			LanguageFont lFont			= GetFont(language.defaultFont);
			pText.SetFont(lFont.font, lFont.GetMaterial());
		}
	}

	// Description : Assets which must be updated at runtime only, for things such as Scaleform video assets
	public static void Assets_Runtime_Add(ILanguageRuntimeAsset localizedAsset)
	{
		if (!assetRuntime.Contains(localizedAsset))
		{
			assetRuntime.Add(localizedAsset);
		}
	}

	public static void Assets_Runtime_Remove(ILanguageRuntimeAsset localizedAsset)
	{
		if (assetRuntime.Contains(localizedAsset))
		{
			assetRuntime.Remove(localizedAsset);
		}
	}

	public static void Assets_Runtime_Refresh()
	{
		for (int i = 0; i < assetRuntime.Count; i++)
		{
			assetRuntime[i].Refresh();
		}
	}

	public static void Assets_Runtime_List()
	{
		if (BuildSettings.BuildType != HVBuildType.Publish)
		{
		}
	}
}
