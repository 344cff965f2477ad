/// <summary>
/// Describes one language file entry: its file name, the language it holds and whether it is the
/// default. ToString leaves out the language name.
/// </summary>
public class LanguageFileData
{
    public string name = null;
    public string languageName = null;
    public bool isDefault = false;

    public LanguageFileData()
    {
    }

    public LanguageFileData(string pName, string pLanguageName, bool pIsDefault)
    {
        name = pName;
        languageName = pLanguageName;
        isDefault = pIsDefault;
    }

    public override string ToString()
    {
        return "Name: " + name + "\nIs Default: " + isDefault;
    }
}
