using UnityEngine;
using System.Collections.Generic;

// Keeps text files on the game's server under a key (the debug save-file upload and download in the credits).
// Requests run in the background; Update, polled by the game, calls each one's callback when it has succeeded.
public static class ServerUtils
{
	public delegate void WWWCallback(WWW pWWW);

	private const string TEXT_FILE_PATH = "textfiles/";

	private static List<KeyValuePair<WWW, WWWCallback>> requests = new List<KeyValuePair<WWW, WWWCallback>>();

	public static void TextFile_Save(string pKey, string pText, WWWCallback pCallback)
	{
		WWWForm form = new WWWForm();
		form.AddField("text", pText);
		// The key is escaped so that it forms a single path segment.
		Send(new WWW(Settings.Debug.serverURL + TEXT_FILE_PATH + WWW.EscapeURL(pKey), form), pCallback);
	}

	public static void TextFile_Get(string pKey, WWWCallback pCallback)
	{
		Send(new WWW(Settings.Debug.serverURL + TEXT_FILE_PATH + WWW.EscapeURL(pKey)), pCallback);
	}

	private static void Send(WWW pRequest, WWWCallback pCallback)
	{
		requests.Add(new KeyValuePair<WWW, WWWCallback>(pRequest, pCallback));
	}

	public static void Update()
	{
		// The loop walks a copy, because finished entries are removed during it and a callback may
		// queue new requests.
		foreach (KeyValuePair<WWW, WWWCallback> request in requests.ToArray())
		{
			if (request.Key.isDone)
			{
				requests.Remove(request);
				// A failed request is dropped with only a warning; its callback is never called.
				if (string.IsNullOrEmpty(request.Key.error))
				{
					request.Value(request.Key);
				}
				else
				{
					Debug.LogWarning("ServerUtils: " + request.Key.url + " failed: " + request.Key.error);
				}
			}
		}
	}
}
