/*
 * Named text layout settings read from XML: font name and size, character and line spacing,
 * wrapping flag and width, and an X/Y pair.
 */
using System.Xml.Serialization;
using UnityEngine;

public class LanguageFontTemplate
{
    public string	name;
    public float	fontSize;
    public float	fontSpacing;
    public float	lineSpacing;
    /// <summary>
    /// The XML serializer leaves this initializer value in place when the element is absent, so a
    /// missing multiLine means single line.
    /// </summary>
    public bool		multiLine		= false;
    public float	maxWidth;
    public string	fontName;
    public float	X;
    public float	Y;

    /// <summary>
    /// Runtime-only pair kept out of XML. origenSaved records whether origen has been given a
    /// stored value yet.
    /// </summary>
    [XmlIgnore]
    public bool			origenSaved = false;
    [XmlIgnore]
    public Vector2		origen;

    public LanguageFontTemplate()
    {
    }
    public LanguageFontTemplate(	string pName,
                            float pFontSize, float pFontSpacing, float pLineSpacing,
                            bool pMultiLine, float pMaxWidth,
									string pFontName,
                            float pX, float pY)
    {
        name		= pName;
        fontSize	= pFontSize;
        fontSpacing	= pFontSpacing;
        lineSpacing	= pLineSpacing;
        multiLine	= pMultiLine;
        maxWidth	= pMaxWidth;
        fontName	= pFontName;
        X			= pX;
        Y			= pY;
    }
}
