/*
 * Sends form-encoded POST requests to the game server and other servers with Unity's WWW class,
 * each run as a coroutine on the MonoBehaviour given to the constructor, and hands a Response to a
 * callback. Each request gets appVersion and rand parameters if missing. It is dropped if it
 * repeats the previous request string within 1.5 seconds, carries the session id and the captured
 * access-token cookie, and is abandoned after a timeout in real seconds. The marker sprite appears
 * once a request has run longer than a second. The duplicate guard, token, session id and marker
 * flag are fields shared by all requests in flight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dorrefen
{
public class GameServerCommunicator
{
	/// <summary>
	/// Set at the start of every request, including ones the duplicate guard then blocks.
	/// </summary>
	public DateTime lastServerCall = DateTime.MinValue;
    /// <summary>
    /// Together with lastRequestString it forms the duplicate-request guard; it is updated only
    /// when a request passes the guard.
    /// </summary>
    private DateTime lastRequestTime = DateTime.Now;

	/// <summary>
	/// Placed in Response.messageLowLevel when a request times out, in place of the WWW error text.
	/// </summary>
	public const string TIMEOUT_ERROR = "TIMEOUT";
	public const string TOMCAT_OFFLINE_ERROR = "503 Service Temporarily Unavailable";
	public const string SERVER_EXCEPTION_ERROR = "500 Internal Server Error";

    protected MonoBehaviour unityComponent;
	protected string appVersion;
    protected string sessionId;

    public UISprite spriteWebRequestMarker;
    /// <summary>
    /// Tracks whether the marker is shown so a request shows or hides it only once; it is set even
    /// when no sprite was given.
    /// </summary>
    protected bool requestMarkerIsVisible = false;
	public GameServerCommunicator(MonoBehaviour unityComponent, UISprite spriteWebRequestMarker)
	{
        appVersion = GlobalAppSettings.GetTechnicalPlatformString() + "_" + appVersion;

        this.unityComponent = unityComponent;
		this.spriteWebRequestMarker = spriteWebRequestMarker;
        HideRequestMarker();
	}

    protected void ShowRequestMarker()
    {
        requestMarkerIsVisible = true;
        if (spriteWebRequestMarker != null)
        {
            NGUITools.SetActiveSelf(spriteWebRequestMarker.gameObject, true);
        }
    }
    protected void HideRequestMarker()
    {
        requestMarkerIsVisible = false;
        if (spriteWebRequestMarker != null)
        {
            NGUITools.SetActiveSelf(spriteWebRequestMarker.gameObject, false);
        }
    }
	
	public delegate void HTTPResponseDelegate(Response response);
	
	/// <summary>
	/// Payment requests wait up to 40 real seconds before timing out; the other fixed variants wait
	/// 12.
	/// </summary>
	public void ProcessJSONHttpQueryForPaymentServer(string specialServerUrl, string url, Dictionary<string, string> parameters, HTTPResponseDelegate callBack, bool useWebRequestMarker = true)
	{
		unityComponent.StartCoroutine(ProcessJSONHttpQueryIntern(specialServerUrl, url, parameters, callBack, 40, useWebRequestMarker));
	}
	
	public void ProcessJSONHttpQueryForOtherServer(string specialServerUrl, string url, Dictionary<string, string> parameters, HTTPResponseDelegate callBack, bool useWebRequestMarker = true)
	{
		unityComponent.StartCoroutine(ProcessJSONHttpQueryIntern(specialServerUrl, url, parameters, callBack,  12, useWebRequestMarker));
	}
	
	public void ProcessJSONHttpQuery(string url, Dictionary<string, string> parameters, HTTPResponseDelegate callBack, bool useWebRequestMarker = true)
	{
		unityComponent.StartCoroutine(ProcessJSONHttpQueryIntern(null, url, parameters, callBack, 12, useWebRequestMarker));
	}

    /// <summary>
    /// Long polling uses the caller's timeout in real seconds and never shows the marker.
    /// </summary>
    public void ProcessLongPollingJSONHttpQuery(string url, Dictionary<string, string> parameters, int unscaledTimeOutInterval, HTTPResponseDelegate callBack)
    {
        unityComponent.StartCoroutine(ProcessJSONHttpQueryIntern(null, url, parameters, callBack, unscaledTimeOutInterval, false));
    }

    public void SetSessionId(string sessionId) {
        this.sessionId = sessionId;
    }

    /// <summary>
    /// Clears the guard so the next request goes out even if it matches the previous one.
    /// </summary>
    public void ResetDoubleClickRequestProtection()
    {
        lastRequestString = null;
        lastRequestTime = DateTime.MinValue;
    }

    protected IEnumerator ProcessJSONHttpQueryIntern(string specialServerUrl, string url, Dictionary<string, string> parameters, HTTPResponseDelegate callBack, int timeOutInterval, bool useWebRequestMarker)
    {
        lastServerCall = DateTime.Now;
		if (parameters == null) {
			parameters = new Dictionary<string, string>();
		}
        Response response = new Response();
		String paramString = String.Empty;
		WWWForm form = new WWWForm();
        // Added only when absent, so a caller can supply its own value; a caller-supplied
        // dictionary gains these entries in place.
        if (!parameters.ContainsKey("appVersion"))
        {
            parameters.Add("appVersion", GlobalAppSettings.GetTechnicalPlatformString() + "_" + DorrefenConstants.GetAppVersionForServer());
        }
        if (!parameters.ContainsKey("rand"))
        {
            System.Random rand = new System.Random();
            parameters.Add("rand", String.Empty + rand.Next(0, 1000));
        }

		foreach (var pair in parameters){
			// rand is left out of the request string, so two otherwise identical requests still
			// match in the duplicate guard.
			if (pair.Key != "rand") {
				paramString += pair.Key + "=" + pair.Value + "&";
			}

            // Null values are skipped in the form but still appear in the request string with an
            // empty value.
            if(pair.Value != null){
			    form.AddField(pair.Key, pair.Value);
            }
		}

        string serverUrl;
        if (specialServerUrl == null)
        {
            serverUrl = GlobalAppSettings.fullServerUrl + "/" + url;
        }
        else
        {
            serverUrl = specialServerUrl + "/" + url;
        }

        string currentRequestString = serverUrl + "?" + paramString;
        TimeSpan timeDiff = DateTime.Now - lastRequestTime;
        // A repeat of the previous URL and parameters within 1.5 seconds logs a warning and ends
        // the coroutine; its callback is never called and lastRequestTime is not refreshed.
        if (currentRequestString == lastRequestString && timeDiff.TotalSeconds < 1.5) {
            Debug.LogWarning("Block fast identical request  " + lastRequestString);
            yield break;
        } 
        lastRequestString = currentRequestString;
        lastRequestTime = DateTime.Now;

        // The session id is added only for the default server and after the guard string is built,
        // so it plays no part in duplicate detection.
        if (sessionId != null && specialServerUrl == null) {
            serverUrl = serverUrl + ";jsessionid=" + sessionId;
        }

        response.calledUrl = serverUrl;


        Hashtable headers = form.headers;
        // Reuses the cookie captured from an earlier response or set through SetNormalAccessToken.
        if (normalAccessToken != null) {
            headers["Cookie"] = normalAccessToken;
        }
        WWW www = new WWW(serverUrl, form.data, headers);
		
	    float elapsedTime = 0.0f;
	    bool timeout = false;
	    // Both the timeout and the marker delay are measured in real seconds, so pausing or
	    // slowing the game does not change them.
	    float requestStartTime = Time.realtimeSinceStartup;
        float requestMarkerDelay = 1.0f;
	    while (!www.isDone) 
	    {
	    	elapsedTime = Time.realtimeSinceStartup - requestStartTime;
            if (useWebRequestMarker && !requestMarkerIsVisible && elapsedTime > requestMarkerDelay) {
                ShowRequestMarker();
            }

		    if (elapsedTime >= timeOutInterval) 
		    {
				    timeout = true;
				    break;
		    }
		
		    yield return null;
	    }

        if (useWebRequestMarker && requestMarkerIsVisible) {
            HideRequestMarker();
        }
		
	    // A timeout and a WWW error both mark the response as a low-level error; messageLowLevel
	    // then holds the error text, or TIMEOUT_ERROR on timeout.
	    if (!www.isDone || !String.IsNullOrEmpty(www.error)) 
	    { 
			response.errorLowLevel = true;
			
		    if (!timeout) 
		    {
                Debug.LogError(String.Format("Error while connecting to server! {0} " + serverUrl, www.error));
                Debug.LogError("request url was " + url + " " + paramString);
				response.messageLowLevel = www.error;
		    }else
            {
                Debug.LogError(String.Format("Error while connecting to server! {0} " + serverUrl, "Connection timed out"));
                response.messageLowLevel = TIMEOUT_ERROR;
			}

            yield return response;
		}

		if(!response.errorLowLevel)
		{	
			response.errorLowLevel = false;
			response.messageLowLevel = String.Empty;
			response.jsonString = www.text;
            // Keeps the first Set-Cookie segment when it holds the token: normal_access_token=X;
            // Path=/ leaves normal_access_token=X, which later requests send as their Cookie
            // header.
            if (www.responseHeaders.ContainsKey("SET-COOKIE")) {
                string responseHeader = www.responseHeaders["SET-COOKIE"];
                string[] data = responseHeader.Split(";"[0]);
                if (data.Length > 0 && data[0].Contains("normal_access_token")) {
                    normalAccessToken = data[0];
                }
            }
	    }

	    // A null callback is allowed; the response is then dropped.
	    if (callBack != null)
	    {
		    callBack(response);
	    }
    }

    private string normalAccessToken;
    public void SetNormalAccessToken(string accessToken) {
        normalAccessToken = accessToken;
    }
	private string lastRequestString;
	
	public void DebugSendClientExceptionToServer(PlayerDataStorageVo playerDataVo, string unityControllerName, string debugMessage, string stackTrace)
	{
		DebugSendClientExceptionToServer(playerDataVo, unityControllerName, debugMessage, stackTrace, null, null, null);
	}
	
	/// <summary>
	/// Reports a client error through ProcessJSONHttpQuery, so the duplicate guard, the 12-second
	/// timeout and the marker all apply, and any exception raised while building or starting the
	/// request is swallowed. Without player data the id is -1, null extras become empty strings,
	/// and debug3 carries a version string chosen for mobile or other platforms.
	/// </summary>
	public void DebugSendClientExceptionToServer(PlayerDataStorageVo playerDataVo, string unityControllerName, string debugMessage, string stackTrace, string replay, string debug1, string debug2)
	{
		try
		{
			int playerId = -1;
			if(playerDataVo != null && playerDataVo.playerServerVo != null)
			{
				playerId = playerDataVo.playerServerVo.id;
			}
		
			if(replay == null)
			{
				replay = string.Empty;
			}
			if(debug1 == null)
			{
				debug1 = string.Empty;
			}
			if(debug2 == null)
			{
				debug2 = string.Empty;
			}

            string appVersion = string.Empty;
            if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                appVersion = "1.000_1f_m";
            }else
            {
                appVersion = "1.002_1f";
            }

			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add ("playerId", playerId.ToString());
			parameters.Add ("flashControllerName", "DEBUGMESSAGE: " + unityControllerName);
			parameters.Add ("errorMessage", "DEBUGMESSAGE: " + debugMessage);
			parameters.Add ("stackTrace", stackTrace);
			parameters.Add ("replay", replay);
			parameters.Add ("lineNumbers", false.ToString());
			parameters.Add ("debug1", debug1);
			parameters.Add ("debug2", debug2);
			parameters.Add ("debug3", appVersion);

			string url = "home/sendClientExceptionToServer";
			ProcessJSONHttpQuery(url, parameters, ProcessSendExceptionResponse);
		}catch(Exception)
		{
		}
	}
	
	/// <summary>
	/// The server's answer to an error report is ignored.
	/// </summary>
	protected void ProcessSendExceptionResponse (Response response) {
		
    }
	
}
}
