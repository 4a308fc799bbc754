/*
 * Requests a gift code from a server. GetThreeKingdomsKillCdKey builds a "user_id=…&platform=…"
 * string, DES-encrypts it to Base64 and starts the POST coroutine, which sends it as the single
 * "param" form field. POST parses the JSON reply, and when "result" is 100 it stores the code in
 * LoginManager's static fields and reports success to the optional callback. Those fields are
 * cleared before each request, so they hold a code only after a successful reply. Instance is
 * assigned in Awake, so calls through it need this component to have awoken first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using LitJson;

public class WWWManager : MonoBehaviour 
{

	/// <summary>
	/// The environment variable is used when it is set; otherwise the built-in default URL is used.
	/// </summary>
	public string threeKingdomKeyUrl=System.Environment.GetEnvironmentVariable("GAME_GIFT_KEY_URL") ?? "http://127.0.0.1:19090/gift/packs/requestPack.action";

	public static WWWManager Instance{
		get;
		set;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.R))
		{
		}

	}

	void Awake()
	{
		Instance = this;
	}

	public delegate void GetThreeKingdomCdKeyDel(bool isSuccess,string cdKey);

	private System.Collections.IEnumerator POST(string url,Dictionary<string,string>post,GetThreeKingdomCdKeyDel callback)
	{
		Debug.Log ("POST>>> " + url);

		WWWForm form = new WWWForm();
		foreach (KeyValuePair<string, string> post_arg in post)
		{
			form.AddField(post_arg.Key , post_arg.Value);
		}
		
		WWW www = new WWW(url,form);
		// Suspends the coroutine until the request finishes or fails.
		yield return www;
		
		// Transport errors report failure with an empty code.
		if (www.error != null)
		{
			Debug.Log("error is :"+www.error);
			if (callback != null)
			{
				callback (false, string.Empty);
			}
		}
		else
		{
			Debug.Log("request ok");
			// An empty body ends the coroutine without calling the callback, which leaves
			// isReqThreeKingdomsSuccess false.
			if(string.IsNullOrEmpty(www.text)){
				yield break;
			}
			
			JsonData jsonData=JsonMapper.ToObject(www.text);
			
			int ret=(int)jsonData["result"];
			
			string msg=jsonData["msg"].ToString();
			
			string cdKey=jsonData["code"].ToString();
			
			// Only a result of 100 counts as success. Any other value is logged and reported as
			// failure.
			if(ret==100)
			{
				Debug.Log("三国kill兑换码获取成功");

				LoginManager.isReqThreeKingdomsSuccess = true;
				LoginManager.threeKingdomsKillCdKey = cdKey;

				if (callback != null)
				{
					callback (true, cdKey);
				}
			}
			else
			{
				Debug.Log("三国kill兑换码获取失败:"+ret);

				if (callback!=null)
				{
					callback(false, string.Empty);;
				}
			}
		}
	}

	private System.Collections.IEnumerator GET(string url)
	{
		WWW www = new WWW (url);
		yield return www;
		
		if(www.error != null)
		{
			Debug.Log("error is :" + www.error);
		}
		else{
			Debug.Log("request ok : " + www.text);
		}
		
	}
	
	//获取三国活动礼包码
	public void GetThreeKingdomsKillCdKey(string url, GetThreeKingdomCdKeyDel callback = null)
	{
		// An empty URL fails at once, before any LoginManager state is reset.
		if(string.IsNullOrEmpty(url))
		{
			if (callback != null)
			{
				callback (false, string.Empty);
			}
			return;
		}

		//开始请求重置状态
		LoginManager.isReqThreeKingdomsSuccess = false;
		LoginManager.threeKingdomsKillCdKey = string.Empty;

		Dictionary<string,string> post=new Dictionary<string, string>();
		
		//		user_id  用户ID
		//		platform 平台（0=Android, 1=Apple）
		
		string user_id = LoginManager.Instance.userInfo.userName;

		int platform=0;
		
		// Platform is 1 on iPhone and 0 on every other runtime.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			platform=1;
		}
		else
		{
			platform=0;
		}
		
		// For example, user "u1" on Android gives "user_id=u1&platform=0", which becomes the
		// plaintext passed to DESEncrypt.
		string value="user_id="+user_id+"&platform="+platform;

		//加密用的key
		user_id = "CHANGEME";
		string testParam="user_id=abcdefg&platform=1";
		
		// At this point user_id holds the encryption key, not the user name.
		string param=DESEncrypt(value,user_id);
		
		post.Add("param",param);

		StartCoroutine(POST(url,post,callback));
	}
	
	/// <summary>
	/// Encrypts UTF-8 text with DES, using the UTF-8 bytes of key and a fixed IV, and returns
	/// Base64. A failure inside the inner try returns sourceString unchanged. A failure outside it
	/// returns the fixed error text.
	/// </summary>
	public static string DESEncrypt (string sourceString, string key) 
	{
		try
		{
			byte[] byKey = System.Text.Encoding.UTF8.GetBytes (key);
			byte[] keyIV = { 0x1, 0x2, 0x3, 0x4, 0x5, 0x6, 0x7, 0x8 };
			System.Security.Cryptography.DESCryptoServiceProvider provider = new System.Security.Cryptography.DESCryptoServiceProvider ();
			using (System.IO.MemoryStream mStream = new System.IO.MemoryStream())
			{
				byte[] bString = System.Text.Encoding.UTF8.GetBytes (sourceString);
				try
				{
					using (System.Security.Cryptography.CryptoStream cStream = new System.Security.Cryptography.CryptoStream (mStream,
					                                                                                                           provider.CreateEncryptor (byKey, keyIV), 
					                                                                                                           System.Security.Cryptography.CryptoStreamMode.Write)) 
					{
						cStream.Write (bString, 0, bString.Length);
						// The final padded block must be flushed before ToArray so that the Base64
						// covers the whole ciphertext.
						cStream.FlushFinalBlock ();
					}
					return System.Convert.ToBase64String (mStream.ToArray ());
				}
				catch
				{
					return sourceString;
				}
			}
		}
		catch
		{
			
		}
		return "DES加密出错";
	}
	
}
