using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

// A table of values from a JSON resource that ships with the game (LOCAL). The game's server keeps a newer copy
// of the table (REMOTE), which overrides it once it has been received; the last copy received is saved on the
// device (SAVED) and stands in for the server until it answers again. The server's address is a setting
// (Settings.Debug.serverURL).
public class JsonNetFile
{
    public enum JsonDataSource
    {
        LOCAL,
        SAVED,
        REMOTE
    }

    public enum RequestState
    {
        WAITING,
        SUCCEEDED,
        FAILED
    }

    /// <summary>
    /// Fires on every state change. The WAITING sent from the constructor comes before anyone can
    /// subscribe.
    /// </summary>
    public event Action<RequestState> RequestStateUpdated;

    private string remoteName;
    private JObject localValues;
    private JObject savedValues;
    private JObject remoteValues;
    private RequestState remoteRequestState = RequestState.WAITING;
    private WWW request;

    public JsonNetFile(string localName, string pRemoteName)
    {
        remoteName = pRemoteName;

        TextAsset localFile = Resources.Load(localName) as TextAsset;
        if (localFile != null)
        {
            localValues = Parse(localFile.text, localName);
        }
        // A missing or unreadable resource becomes an empty table, so lookups fall through to
        // other copies or log a warning.
        if (localValues == null)
        {
            Debug.LogError("JsonNetFile: no values in the resource " + localName);
            localValues = new JObject();
        }

        if (File.Exists(SavedPath()))
        {
            // An unreadable saved copy stays null and is skipped in lookups.
            savedValues = Parse(File.ReadAllText(SavedPath()), SavedPath());
        }

        ReloadFromServer();
    }

    #region Values

    public int GetIntValue(string key)
    {
        JToken value = GetValue(key);
        // A missing key gives 0. A value that is not a number throws on the cast.
        return value != null ? (int)value : 0;
    }

    public double GetDoubleValue(string key)
    {
        JToken value = GetValue(key);
        return value != null ? (double)value : 0;
    }

    // The key's value in each copy of the table that has it.
    public Dictionary<JsonDataSource, object> GetKeyValues(string key)
    {
        Dictionary<JsonDataSource, object> values = new Dictionary<JsonDataSource, object>();
        AddKeyValue(values, JsonDataSource.LOCAL, localValues, key);
        AddKeyValue(values, JsonDataSource.SAVED, savedValues, key);
        AddKeyValue(values, JsonDataSource.REMOTE, remoteValues, key);
        return values;
    }

    // The newest copy's value: the server's, else the saved one, else the game's own.
    private JToken GetValue(string key)
    {
        JObject[] copies = { remoteValues, savedValues, localValues };
        foreach (JObject copy in copies)
        {
            // Fallback is per key: a key the server's copy lacks still comes from the saved or
            // local copy.
            if (copy != null && copy[key] != null)
            {
                return copy[key];
            }
        }
        Debug.LogWarning("JsonNetFile: no value for " + key);
        return null;
    }

    private static void AddKeyValue(Dictionary<JsonDataSource, object> values, JsonDataSource source, JObject copy, string key)
    {
        if (copy != null && copy[key] != null)
        {
            values.Add(source, copy[key].ToObject<object>());
        }
    }

    private static JObject Parse(string json, string from)
    {
        try
        {
            // JSON whose top level is not an object also fails here.
            return JObject.Parse(json);
        }
        catch (JsonException e)
        {
            Debug.LogError("JsonNetFile: " + from + " is not a JSON table: " + e.Message);
            return null;
        }
    }

    #endregion

    #region Server

    public RequestState GetRemoteRequestState()
    {
        return remoteRequestState;
    }

    // Asks the server for its copy, unless a request is still on its way.
    public void ReloadFromServer()
    {
        // request is set only while a request is in flight. WaitForServer clears it when done.
        if (request != null)
        {
            return;
        }

        // Joined without a separator: serverURL must end in "/" for ".../data/" + "prices" to give
        // ".../data/prices.json".
        request = new WWW(Settings.Debug.serverURL + remoteName + ".json");
        SetRemoteRequestState(RequestState.WAITING);
        // Runs on Managers.instance, so Managers must exist before the first JsonNetFile is built.
        Managers.instance.StartCoroutine(WaitForServer(request));
    }

    private IEnumerator WaitForServer(WWW pRequest)
    {
        yield return pRequest;
        // Cleared first so that handlers of the state event can ask for a new reload.
        request = null;

        JObject values = null;
        if (pRequest.error == null)
        {
            values = Parse(pRequest.text, remoteName);
        }
        else
        {
            Debug.Log("JsonNetFile: the server's " + remoteName + " could not be had: " + pRequest.error);
        }

        // On failure, the earlier server and saved copies stay in use.
        if (values == null)
        {
            pRequest.Dispose();
            SetRemoteRequestState(RequestState.FAILED);
            yield break;
        }

        remoteValues = values;
        // The server's text is stored as received and becomes the saved copy for the next launch.
        File.WriteAllText(SavedPath(), pRequest.text);
        pRequest.Dispose();
        savedValues = values;
        SetRemoteRequestState(RequestState.SUCCEEDED);
    }

    private void SetRemoteRequestState(RequestState state)
    {
        remoteRequestState = state;
        if (RequestStateUpdated != null)
        {
            RequestStateUpdated(state);
        }
    }

    private string SavedPath()
    {
        // Named after the remote name, so tables sharing a remote name share this file.
        return Path.Combine(Application.persistentDataPath, remoteName + ".json");
    }

    #endregion
}
