/*
 * Holds one language's data as loaded from XML: its identity, debug flags, ignore list and lists
 * of strings, packed sprites, sprites and font templates. Parse must run after loading. It
 * rewrites every string value in place through LanguageUtils.Format_Output and then builds the two
 * name-keyed dictionaries. Those dictionaries are marked XmlIgnore and stay null until Parse has
 * run.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class Language
{
    public string				code;
    public string				name;
    public string				defaultFont;
    public bool					debug;
    public string				debugList;
    public bool					debugRandom;
    public List<string>			ignore;

    public List<LanguageString>				strings;
    public List<LanguagePackedSprite>			packedSprites;
    public List<LanguageSprite>					sprites;
    public List<LanguageFontTemplate>			fontTemplates;

    /// <summary>
    /// Runtime-only index built by Parse. It is not serialized, so it is null on a freshly
    /// deserialized object.
    /// </summary>
    [XmlIgnore]
    public Dictionary<string, LanguageString>			stringDict;
    [XmlIgnore]
    public Dictionary<string, LanguageFontTemplate>		fontTemplateDict;

    public Language()
    {
    }

    public Language(string pCode, string pName, string pDefaultFont, bool pDebug, string pDebugList, bool pDebugRandom,
                     List<LanguageString> pStrings,			List<LanguagePackedSprite> pPackedSprites,				List<LanguageSprite> pSprites,			List<LanguageFontTemplate> pFontTemplates)
    {
        code		= pCode;
        defaultFont	= pDefaultFont;
		name		= pName;
        debug		= pDebug;
        debugList	= pDebugList;
        debugRandom	= pDebugRandom;

        strings			= pStrings;
        packedSprites	= pPackedSprites;
        sprites			= pSprites;
        fontTemplates	= pFontTemplates;
    }

    /// <summary>
    /// Requires strings and fontTemplates to be non-null. Calling it again runs Format_Output a
    /// second time on values it has already formatted.
    /// </summary>
    public void Parse()
    {
        for (int i = 0; i < strings.Count; i++)
		{
            strings[i].valueText = LanguageUtils.Format_Output(strings[i].valueText);
        }

        //index the string by hash for fast lookup
        stringDict = new Dictionary<string, LanguageString>(strings.Count);
        for (int i = 0; i < strings.Count; i++)
		{
			// Uses indexer assignment rather than Add, so a repeated name does not throw and the
			// later entry replaces the earlier one.
			stringDict[strings[i].name] = strings[i];
        }

        //index the font template by hash for fast lookup
        fontTemplateDict = new Dictionary<string, LanguageFontTemplate>(fontTemplates.Count);
        for (int i = 0; i < fontTemplates.Count; i++)
		{
			// Same rule as for strings: when a template name is repeated, the last one is kept.
			fontTemplateDict[fontTemplates[i].name] = fontTemplates[i];
        }
    }

    public override string ToString()
    {
        return "Code=" + code + ", Name=" + name + ", String Count=" + strings.Count + ", Packed Sprite Count=" + packedSprites.Count + ", Sprite Count=" + sprites.Count;
    }
}
