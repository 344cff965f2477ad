/*
 * Registers for remote alert and sound notifications on Start, then checks every frame until a
 * device token appears and posts it once to the server's APNS token endpoint. The sentToken flag
 * is the only state and keeps the post from repeating.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PushManager : MonoBehaviour
{
    private static string APNS_TOKENS_URL { get { return Settings.Debug.serverURL + "apns/tokens/"; } }
    private static string APNS_TOKENS_URL_DEBUG { get { return Settings.Debug.serverURL + "apns/tokens"; } }

    private bool sentToken = false;

    void Start()
    {
        NotificationServices.RegisterForRemoteNotificationTypes(RemoteNotificationType.Alert | RemoteNotificationType.Sound);
    }

    void Update()
    {
        if (!sentToken)
        {
            byte[] token = NotificationServices.deviceToken;
            if (token != null)
            {
                StartCoroutine(SendToken(token));
                // Set in the same frame the coroutine starts, so later frames never queue a second
                // send.
                sentToken = true;
            }
        }
    }

    IEnumerator SendToken(byte[] pToken)
    {
        // BitConverter gives dash-separated hex pairs such as A1-B2, and removing the dashes
        // yields one continuous hex string.
        string textToken = BitConverter.ToString(pToken);
        textToken = textToken.Replace("-", string.Empty);

        WWWForm form = new WWWForm();
        form.AddField("projectId", BuildSettings.GetProjectId());
        form.AddField("skuId", BuildSettings.GetSkuId());
        form.AddField("env", BuildSettings.GetEnv());
        form.AddField("token", textToken);

        string requestUrl = APNS_TOKENS_URL;

        // Builds other than Publish post to the URL without the trailing slash.
        if (BuildSettings.BuildType != HVBuildType.Publish)
        {
            Debug.Log("Using debug APNS URL.");
            requestUrl = APNS_TOKENS_URL_DEBUG;
        }

        WWW addRequest = new WWW(requestUrl, form);
        yield return addRequest;
        addRequest.Dispose();
    }
}
