/*
 * Keeps all values as strings in one dictionary, loaded once from disk. Every typed getter and
 * setter goes through GetString and SetString. Numbers are written and parsed with the invariant
 * culture, so a file reads back the same under any locale. Setters raise the dirty flag only when
 * a value really changes, and Flush checks that flag before Write rewrites the whole file from the
 * dictionary.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

// A save file of keys and values, one "key=value" per line. A missing file is an empty one; changes are
// kept in memory until Flush writes them.
public class DataFile
{
    // Joins the parts of a key that holds several values (never the key/value separator).
    public const string VALUE_DELIMITER = "|";
    private const char KEY_VALUE_SEPARATOR = '=';

    public string filePath;

    private Dictionary<string, string> values = new Dictionary<string, string>();
    private bool dirty = false;

    public DataFile(string pFilePath)
    {
        filePath = pFilePath;
        if (File.Exists(filePath))
        {
            foreach (string line in File.ReadAllLines(filePath, Encoding.UTF8))
            {
                // Splits at the first '=', so a value may itself hold '='. A line with no '=' or
                // with an empty key (separator 0) is skipped, and a later line for the same key
                // overwrites an earlier one.
                int separator = line.IndexOf(KEY_VALUE_SEPARATOR);
                if (separator > 0)
                {
                    values[line.Substring(0, separator)] = line.Substring(separator + 1);
                }
            }
        }
    }

    #region Values

    public bool HasKey(string key)
    {
        return values.ContainsKey(key);
    }

    public string GetString(string key)
    {
        return GetString(key, "");
    }

    public string GetString(string key, string defaultValue)
    {
        string value;
        return values.TryGetValue(key, out value) ? value : defaultValue;
    }

    public void SetString(string key, string value)
    {
        // Null is stored as empty, and line breaks become spaces, so a value cannot spill onto a
        // new line and be read back as another key.
        value = (value ?? "").Replace("\r", " ").Replace("\n", " ");
        string old;
        // Setting a key to the value it already holds leaves dirty as it was, so Flush(false) can
        // skip the write.
        if (!values.TryGetValue(key, out old) || old != value)
        {
            values[key] = value;
            dirty = true;
        }
    }

    public int GetInt(string key)
    {
        return GetInt(key, 0);
    }

    public int GetInt(string key, int defaultValue)
    {
        int value;
        // Passing null as the default makes a missing key fail TryParse just like a malformed
        // value, so both give defaultValue; for example "abc" gives 0 from GetInt(key).
        return int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    public void SetInt(string key, int value)
    {
        SetString(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public bool GetBool(string key)
    {
        return GetBool(key, false);
    }

    public bool GetBool(string key, bool defaultValue)
    {
        bool value;
        return bool.TryParse(GetString(key, null), out value) ? value : defaultValue;
    }

    public void SetBool(string key, bool value)
    {
        SetString(key, value ? "True" : "False");
    }

    public float GetFloat(string key)
    {
        return GetFloat(key, 0f);
    }

    public float GetFloat(string key, float defaultValue)
    {
        float value;
        return float.TryParse(GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    public void SetFloat(string key, float value)
    {
        // The "R" format keeps enough digits for GetFloat to read back the same float.
        SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
    }

    public void DeleteAll()
    {
        values.Clear();
        // Marks dirty even when nothing was stored, so the next Flush writes an empty file.
        dirty = true;
    }

    #endregion

    #region Files

    // Writes the values to the file: when they changed since the last write, or always when forced.
    public void Flush(bool force)
    {
        if (dirty || force)
        {
            Write(filePath);
            // Cleared only after Write returns, so a write that throws leaves the changes pending
            // for the next Flush.
            dirty = false;
        }
    }

    // Writes a copy beside the file, as <name>_backup.txt.
    public void SaveBackup()
    {
        // For example, saves/profile.txt is copied to saves/profile_backup.txt; the dirty flag is
        // not touched.
        Write(Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath) + "_backup" + Path.GetExtension(filePath)));
    }

    private void Write(string path)
    {
        StringBuilder text = new StringBuilder();
        foreach (KeyValuePair<string, string> pair in values)
        {
            text.Append(pair.Key).Append(KEY_VALUE_SEPARATOR).Append(pair.Value).Append('\n');
        }
        string directory = Path.GetDirectoryName(path);
        // A bare file name has an empty directory part, which is skipped because
        // Directory.CreateDirectory rejects an empty path.
        if (directory.Length > 0)
        {
            Directory.CreateDirectory(directory);
        }
        // Written as UTF-8 without a byte-order mark.
        File.WriteAllText(path, text.ToString(), new UTF8Encoding(false));
    }

    #endregion
}
