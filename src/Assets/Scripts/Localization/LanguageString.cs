/*
 * Key/text pair read from language XML; the text travels as a CDATA section through value, while
 * valueText is excluded from serialization.
 */
using System.Xml.Serialization;
using System.Xml;

using UnityEngine;

public class LanguageString
{
	public string		name;

	[XmlIgnore]
	public string		valueText;

	public LanguageString()
	{
	
	}
	
	public LanguageString(string pName, string pValue)
	{
   		name				= pName;
   		valueText 			= pValue;
	}

	// For XmlSerializer serialization/deserialization we need CDATA encoding
	public XmlCDataSection value
    {
        // Builds a new XmlDocument on each get to create the CDATA node; the setter keeps only its
        // text.
        get { XmlDocument xmlDoc = new XmlDocument(); return xmlDoc.CreateCDataSection(valueText); }
        set { valueText = value.Value; }
    }
}
