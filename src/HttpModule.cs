/*
 * This MonoBehaviour posts UTF-8 string bodies to MongoAgent.ServerUrl in coroutines and hands the
 * parsed JSON, or null, to an HttpResponseDelegate. Its static Instance is set only in Start, so
 * it is null until the component has started. Login passes the credentials to MongoAgent.GetUid
 * with HttpLoginDelegate as the callback. HttpLoginDelegate then stores the returned uid in a
 * static field that GetUid reads.
 */
using UnityEngine;
using System.Collections;

using System;
using System.Collections.Generic;

using LitJson;

public class HttpModule : MonoBehaviour {
	private const char CL = '[';
	private const char CR = ']';
	private const char DOT = ',';
	
	/// <summary>
	/// These are short key names for request and response JSON; the login reply carries the uid
	/// under "d".
	/// </summary>
	public const string FUNC_KEY_OID = "_id";
	public const string FUNC_KEY_UID = "uid";
	public const string FUNC_KEY_DATA = "d";
	public const string FUNC_KEY_FUNC = "f";
	public const string FUNC_KEY_PARAM = "p";
	public const string FUNC_KEY_MODULE = "m";
	public const string FUNC_KEY_SAVE = "s";
	public const string FUNC_KEY_TYPE = "t";
	public const string FUNC_KEY_UPDATE = "up";
	public const string FUNC_KEY_SAVE_DATETIME = "sdt";
	
	private static string _uid = null;
	private static HttpModule instance = null;
	
	public HttpModule()
	{
	}
	
	public static HttpModule Instance
	{
		get{
			return instance;
		}
	}

	void Start () 
	{
		instance = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Login(string username, string password)
	{
		JsonData jd = new JsonData();
		jd["username"] = username;
		jd["password"] = password;

		HttpResponseDelegate response = new HttpResponseDelegate(HttpLoginDelegate);

		MongoAgent.GetUid(jd, response);
	}
	
	void HttpLoginDelegate(JsonData response)
	{
		// A null response means Send hit a network error or could not parse the reply.
		if(response == null) {
			Debug.Log("Http login failed, use local data.");
			return;
		}
		JsonData d = response[FUNC_KEY_DATA];
		string s = d.ToJson();
		// ToJson writes a string value with its quotes, so removing the first and last characters
		// turns "\"abc\"" into abc.
		s = s.Substring(1, s.Length - 2);
		SetUid(s);

		Debug.Log("Login succeed with uid : " + _uid);
	}
	
	public static void SetUid(string uid)
	{
		_uid = uid;
	}
	
	public static string GetUid()
	{
		return _uid;
	}
	
	public void Request(string param, HttpResponseDelegate response)
	{
		StartCoroutine(Send(param, response));
	}
	
	IEnumerator Send(string _params=null, HttpResponseDelegate response=null){
    	string url = MongoAgent.ServerUrl;
    	
    	// _params must not be null, because GetBytes rejects null.
    	byte[] _postData = System.Text.Encoding.UTF8.GetBytes(_params);
    	// Passing post data makes WWW send a POST request.
    	WWW _instance = new WWW(url, _postData);

     	// Yielding the WWW object resumes the coroutine only after the request has finished.
     	yield return _instance;
	
		if (_instance.error != null)
		{
			Debug.Log("Http error : " + _instance.error);
			if(response != null) {
				response(null);
			}
		}
		else
		{
			JsonData jd = null;
			string text = _instance.text;
			
			try {
				// If parsing fails, jd stays null, so the callback gets the same null as on a
				// network error.
				jd = JsonMapper.ToObject(text);
			} catch(Exception) {
				Debug.Log("Http unjson-able response " + text);			
			}
			

			if (response != null)
			{
				response(jd);
			}
		}
	}
}
