/*
 * Sample client for an encrypted JSON API. POSTAsync serializes the arguments to JSON, encrypts
 * them with ENCRIPT_KEY and a fresh IV, and posts both as form fields "i" and "d". GETAsync sends
 * a plain request. Both parse the reply and yield one of three results as their last value: the
 * decrypted payload when the reply has an "i" field, the raw text otherwise, or the error string.
 * loadAsyc shows the calling pattern: it yields the iterator so Unity runs it as a nested
 * coroutine, then reads the result from Current.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using VALVINOR.Security;
using BR.MiniJSON;
using System.IO;
using System.Collections.Generic;
using VALVINOR;

public class HomeSampleCtrl : MonoBehaviour {

    /// <summary>
    /// The same key encrypts requests and decrypts responses, so both ends must share it.
    /// </summary>
    private const string ENCRIPT_KEY = "ENCRYPTION_KEY_PLACEHOLDER_32CHR";

    void Start () {
	    
	}

    public void BtnWebAction() {

        StartCoroutine(loadAsyc());

    }//BtnWebAction

    public IEnumerator loadAsyc()
    {

        Dictionary<string, string> aArgs = new Dictionary<string, string>() 
		{ 														
			{"d","test"}
		};


        IEnumerator wwwwait = POSTAsync("posttest", aArgs);
        yield return wwwwait;
        string wwwtext = wwwwait.Current.ToString();
        Debug.Log("www => " + wwwtext);       

    }//loadAsyc

    /// <summary>
    /// Base address. Because it is protected virtual, a subclass can return a different one.
    /// </summary>
    protected virtual string apiURL
    {
        get
        {
            return "http://test-server.example/api";
        }

    }
  
    public IEnumerator GETAsync(string iURL)
    {
     
        string url = string.Empty;
        // A URL that already contains the base address is used as is. A name like "posttest" is
        // joined under apiURL with Path.Combine.
        if (iURL.Contains(apiURL))
        {
            url = iURL;
        }
        else
        {
            url = Path.Combine(apiURL, iURL);
        }
        Debug.Log(url);

        using (WWW www = new WWW(url))
        {
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                //JSONを読み込む
                var json = (Dictionary<string, object>)Json.Deserialize(www.text);

                //return値判定
                //デコード(暗号化処理データ処理）
                if (json.ContainsKey("i"))
                {
                    // Both branches index return_cd, so a reply without it throws
                    // KeyNotFoundException.
                    Debug.Log("return_cd => " + json["return_cd"].ToString());
                    Debug.Log("iv => " + json["i"].ToString());
                    Debug.Log("encrypt data => " + json["d"].ToString());
                    var decroJson = AESCryptWeb.DecryptRJ256(ENCRIPT_KEY, json["i"].ToString(), json["d"].ToString());
                    yield return decroJson;
                }
                else
                {
                    Debug.Log("N return_cd => " + json["return_cd"].ToString());
                    yield return www.text;
                }
            }
            else
            {
                yield return www.error;
            }
        }
    }//GETAsync

    public IEnumerator POSTAsync(string iURL, Dictionary<string, string> iArgs)
    {
        string url = string.Empty;
        if (iURL.Contains(apiURL))
        {
            url = iURL;
        }
        else
        {
            url = Path.Combine(apiURL, iURL);
        }

        //暗号化処理データ作成(暗号化)
        var aIv = AESCryptWeb.generateIV(32);

        var aJsonText = Json.Serialize(iArgs);

        var aEncryptText = AESCryptWeb.EncryptRJ256(ENCRIPT_KEY, aIv, aJsonText);

        WWWForm form = new WWWForm();
        // The server receives the IV in "i" and the ciphertext in "d", the same field names the
        // reply decoding reads.
        form.AddField("i", aIv);
        form.AddField("d", aEncryptText);

        using (WWW www = new WWW(url, form))
        {
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {

                //JSONを読み込む
                var json = (Dictionary<string, object>)Json.Deserialize(www.text);


                //return値判定



                //デコード(暗号化処理データ処理）
                if (json.ContainsKey("i"))
                {
                    Debug.Log("return_cd => " + json["return_cd"].ToString());
                    Debug.Log("iv => " + json["i"].ToString());
                    Debug.Log("encrypt data => " + json["d"].ToString());
                    var decroJson = AESCryptWeb.DecryptRJ256(ENCRIPT_KEY, json["i"].ToString(), json["d"].ToString());
                    yield return decroJson;
                }
                else
                {
                    Debug.Log("N return_cd => " + json["return_cd"].ToString());
                    yield return www.text;
                }
            }
            else
            {
                yield return www.error;
            }
        }
    }//POSTAsync

}//HomeSampleCtrl
