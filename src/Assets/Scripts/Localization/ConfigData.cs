/*
 * Plain data holder that pairs an ignore list with the language file entries it describes.
 */
using System.Collections.Generic;

public class ConfigData
{
    public string[] ignore;

    public List<LanguageFileData> languageFiles;

    public ConfigData()
    {
    }

    public ConfigData(string[] aIgnore, List<LanguageFileData> pLanguageFiles) {
        ignore = aIgnore;
        languageFiles = pLanguageFiles;
    }
}
