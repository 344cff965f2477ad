/*
 * Initialises the language manager, then reads the Localization/Config text resource, one language
 * per line as colon-separated fields, and passes the entries to the language manager.
 */
using UnityEngine;
using System.Collections.Generic;


public class DataManager {

	public static void Init() {
		LanguageManager.Init ();		
		Load();
	}

	public static void Load() {
        var langFileData = new List<LanguageFileData>();

        TextAsset langConfigFile = Resources.Load("Localization/Config", typeof(TextAsset)) as TextAsset;
        string[] linesOfLanguages = langConfigFile.text.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < linesOfLanguages.Length; i++) {
            string[] splitLine = linesOfLanguages[i].Split(new string[] { ":" }, System.StringSplitOptions.RemoveEmptyEntries);
            // Each line needs at least three fields, and only an exact "true" in the third sets
            // the flag; empty fields are dropped, so a line x::y:true shifts its fields.
            langFileData.Add(new LanguageFileData(splitLine[0], splitLine[1], splitLine[2] == "true"));
        }

        LanguageManager.SetData(langFileData.ToArray());
    }

	public static void Dispose() {
	}
}
