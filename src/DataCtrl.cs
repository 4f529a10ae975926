/*
 * Base for the server data controllers: builds each request, encrypts it, sends it with Unity's
 * WWW and turns the reply into entity objects. POSTAsync adds default fields, encrypts the JSON
 * body with a fresh IV and sends it. It checks the reply for codes 900 and 901 and decrypts it
 * when an IV comes back. On a network failure it waits until RequestErrorCtrl allows a retry or an
 * exit. POSTEntityAsync runs POSTAsync as a nested coroutine, reads its last yielded value from
 * Current, builds entities through deserializeToEntity and can replace and save BaseVEntity's
 * static list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VALVINOR;
using BR.MiniJSON;
using System.IO;
using VALVINOR.Security;
using System.Runtime.CompilerServices;
using VALVINOR.PlayerPrefsManagement;

public class DataCtrl
{
    /// <summary>
    /// The same key encrypts request bodies and decrypts encrypted replies.
    /// </summary>
    private const string ENCRIPT_KEY = "ENCRYPTION_KEY_PLACEHOLDER";
    /// <summary>
    /// Handler for failed requests; when it is null, a failed POST ends without yielding an error
    /// string.
    /// </summary>
    private RequestErrorCtrl m_OnRequestError;

    #region SINGLETON_CONSTRUCTOR
    /// <summary>
    /// The default constructor gives each controller its own new RequestErrorCtrl.
    /// </summary>
    public DataCtrl() : this(new RequestErrorCtrl())
    {
        
    }

    public DataCtrl(RequestErrorCtrl iOnRequestError)
    {
        m_OnRequestError = iOnRequestError;
    }
    #endregion

    /// <summary>
    /// ベースURL
    /// </summary>
    protected virtual string apiURL
    {
        // Relative request paths are joined onto this base; a subclass can override it to target
        // another server.
        get
        {
            return AppCtrl.apiPath;

        }
    }

    /// <summary>
    /// GETして文字列を返す
    /// </summary>
    /// <returns>URL</returns>
    /// <param name="iArgs">Dictionary args</param>
    [System.Obsolete("'DataCtrl.GETAsync' is obsolete. Use DataCtrl.POSTAsync.")]
    public IEnumerator GETAsync(string iURL)
    {
        string url = string.Empty;
        // A path that already contains the base URL is used unchanged; any other path is joined
        // onto the base with Path.Combine.
        if (iURL.Contains(apiURL))
        {
            url = iURL;
        }
        else
        {
            url = Path.Combine(apiURL, iURL);
        }
        using (WWW www = new WWW(url))
        {
            yield return www;
            // The last yielded value is the response text on success or the error message on
            // failure, both strings, so callers cannot tell them apart by type.
            if (string.IsNullOrEmpty(www.error))
            {
                yield return www.text;
            }
            else
            {
                yield return www.error;
            }
        }
    }

    /// <summary>
    /// POSTして文字列を返す
    /// </summary>
    /// <returns>URL</returns>
    /// <param name="iArgs">Dictionary args</param>
    public IEnumerator POSTAsync(string iURL, Dictionary<string, object> iArgs = null)
    {
        string url = string.Empty;
        // Only absolute http or https addresses skip the base URL; a relative path such as ai/sai
        // is joined onto apiURL.
        if (iURL.Contains("http://") || iURL.Contains("https://"))
        {
            url = iURL;
        }
        else
        {
            url = Path.Combine(apiURL, iURL);
        }
        WWWForm form = new WWWForm();
		Dictionary<string, object> args = iArgs;

        if (args == null)
		{
			args = new Dictionary<string, object>();
		}
		
		// Starts from a new empty dictionary and copies the caller's arguments into it, so the
		// caller's own dictionary is never changed.
		IDictionary<string, object> aDic = Json.Deserialize("{ }") as IDictionary<string, object>;

		foreach (KeyValuePair<string, object> entry in args)
			aDic.Add(entry.Key, entry.Value);
		// Defaults fill only keys the caller left out: user_id from the saved user, or "0" when no
		// user is stored; app_version from the build; and lang.
		if(!aDic.ContainsKey("user_id"))
		{
			TUserVEntity aUserEntity = new UserDataCtrl().getUser();
			if(aUserEntity != null)
				aDic.Add("user_id", aUserEntity.user_id);
			else
				aDic.Add("user_id", "0");
		}
		if(!aDic.ContainsKey("app_version"))
			aDic.Add("app_version", Application.version);
		if(!aDic.ContainsKey("lang"))
            aDic.Add("lang", "Japanese");

		// The whole argument set is serialized once and encrypted with a fresh IV from
		// generateIV(256/8 = 32). The IV goes in form field i and the ciphertext in field d.
		string aJsonText = Json.Serialize(aDic);
		string aIv = AESCryptWeb.generateIV(256/8);
		string aEncryptText = AESCryptWeb.EncryptRJ256(ENCRIPT_KEY, aIv, aJsonText);
		form.AddField("i", aIv);
		form.AddField("d", aEncryptText);

        // The form is built once, so each retry resends the same IV and ciphertext.
        bool hasContinue = true;
        while(hasContinue)
        {
            hasContinue = false;
            using (WWW www = new WWW(url, form))
            {
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    string text = www.text;
                    var deserialized = (Dictionary<string, object>)Json.Deserialize(text);
                    //メンテナンスチェック
                    string aReturnCd = deserialized["return_cd"].ToString();
                    // Codes 900 and 901 are handed to RequestUnavailableCtrl once; while
                    // _processingFlag is set, later replies with these codes do not trigger it
                    // again.
                    if (aReturnCd == "900" || aReturnCd == "901")
                    {
                        //すでに制御中でなければ
                        if (!SingletonMonoBehaviour<SceneCtrl>.GetInstance()._processingFlag)
                        {
                            //メンテ中・アップデート中画面へ遷移
                            SingletonMonoBehaviour<SceneCtrl>.GetInstance()._processingFlag = true;
                            RequestUnavailableCtrl.Instance.setUnavailable(System.Convert.ToInt32(aReturnCd));
                        }
                        yield return null;
                    }

                    // A reply that carries i is encrypted: its i and d are decrypted with the same
                    // key, and the plain text becomes the value yielded to the caller.
                    if (deserialized.ContainsKey("i"))
                    {
					    text = AESCryptWeb.DecryptRJ256(ENCRIPT_KEY, deserialized["i"].ToString(), deserialized["d"].ToString());
                    }
					yield return text;
                }
                else
                {
                    Debug.LogError(www.error + "(" + www.url + ")");
                    if (m_OnRequestError != null)
                    {
                        m_OnRequestError.execError(www.error);

                        // Polls once per frame until the error handler sets RequestErrorCtrl's
                        // static retry flag or exit flag.
                        while (!RequestErrorCtrl._allowRetry && !RequestErrorCtrl._allowExit)
                        {
                            yield return 0;
                        }

                        // On retry the handler is reset and the request repeats after three
                        // seconds of real time, unaffected by Time.timeScale. On exit the error
                        // text is the last value yielded.
                        if (RequestErrorCtrl._allowRetry)
                        {
                            hasContinue = true;
                            m_OnRequestError.reset();
                            yield return new WaitForSecondsRealtime(3f);
                            continue;
                        }

                        yield return www.error;
                        break;
                    }

                }
            }
        }
    }


    /// <summary>
    /// GETして返却値からEntityを作成しセーブ
    /// </summary>
    /// <returns>The entity async.</returns>
    /// <param name="iURL">I UR.</param>
    [System.Obsolete("'DataCtrl.GETEntityAsync' is obsolete. Use DataCtrl.POSTEntityAsync.")]
    protected IEnumerator GETEntityAsync<T>(string iURL) where T : BaseVEntity<T>, VALVINOR.PlayerPrefsManagement.ISaveLoad
    {
        string data = string.Empty;
        var iterator = GETAsync(iURL);
        yield return iterator;

        data = iterator.Current.ToString();
        var json = (Dictionary<string, object>)Json.Deserialize(data);
        List<T> entities = new List<T>();
        if (json[BaseVEntity<T>.s_SaveKey] is List<object>)
        {
            foreach (object entity in (List<object>)json[BaseVEntity<T>.s_SaveKey])
            {
                // Danh sách đối tượng.
                T model = ScriptableObject.CreateInstance<T>();
                JsonUtility.FromJsonOverwrite(Json.Serialize(entity), model);
                entities.Add(model);
            }
        }
        else
        {
            // Đối tượng.
            T model = ScriptableObject.CreateInstance<T>();
            JsonUtility.FromJsonOverwrite(Json.Serialize(json), model);
            entities.Add(model);
        }
        BaseVEntity<T>.s_DataList = entities;
        BaseVEntity<T>.save();
    }

    /// <summary>
    /// POSTして返却値からEntityを作成しセーブ
    /// </summary>
    /// <returns>The entity async.</returns>
    /// <param name="iURL">I UR.</param>
    protected IEnumerator POSTEntityAsync<T>(string iURL, Dictionary<string, object> iArgs = null) where T : BaseVEntity<T>, VALVINOR.PlayerPrefsManagement.ISaveLoad
    {
        // Saving is on by default; the other overload with false returns entities without touching
        // the stored list.
        return POSTEntityAsync<T>(iURL, iArgs, true);
    }

    protected IEnumerator POSTEntityAsync<T>(string iURL, Dictionary<string, object> iArgs, bool iSave) where T : BaseVEntity<T>, VALVINOR.PlayerPrefsManagement.ISaveLoad
    {
        string data = string.Empty;
        var iterator = POSTAsync(iURL, iArgs);
        yield return iterator;

        // Current holds the last value POSTAsync yielded: the reply text, or the error string
        // after an exit.
        data = iterator.Current.ToString();
        var json = (Dictionary<string, object>)Json.Deserialize(data);

        // Unparsable text, or a reply without the entity key, yields null and stops, so nothing is stored.
        if (json == null || !json.ContainsKey(BaseVEntity<T>.s_SaveKey))
        {
            yield return null;
            yield break;
        }
        List<T> entities = new List<T>();
        // The entity key may hold an array, giving one entity per element, or a single object,
        // giving a one-item list.
        if (json[BaseVEntity<T>.s_SaveKey] is List<object>)
        {
             entities = deserializeToEntities<T>((List<object>)json[BaseVEntity<T>.s_SaveKey]);
        }
        else
        {
            T model = deserializeToEntity<T>((Dictionary<string, object>)json[BaseVEntity<T>.s_SaveKey]);
            entities.Add(model);
        }
        // Saving replaces BaseVEntity's whole static list for T before persisting it.
        if (iSave)
        {
            BaseVEntity<T>.s_DataList = entities;
            BaseVEntity<T>.save();
        }
        // The list is yielded last, so callers can read it from Current.
        yield return entities;
    }

    /// <summary>
    /// 返却値にリターンコードが含まれて、正常終了なりうるか判定する
    /// "return_cd" : 0
    ///  0以外なら異常
    /// </summary>
    /// <returns><c>true</c>, if entity async was ised, <c>false</c> otherwise.</returns>
    /// <param name="iReturn">I return.</param>
    public bool isReturnedError(string iReturn)
    {
        // Returns true for an unparsable reply, a missing return_cd, or any code whose text is not
        // 0. For example, a code of 900 gives true and a code of 0 gives false.
        Dictionary<string, object> aReturnDic = Json.Deserialize(iReturn) as Dictionary<string, object>;
        if (aReturnDic == null)
        {
            Debug.LogError(string.Format("Couldn't deserialize '{0:G}'.", iReturn));
            return true;
        }
        if (!aReturnDic.ContainsKey("return_cd"))
        {
            Debug.LogError(string.Format("Not contained 'return_cd' ({0:G})", iReturn));
            return true;
        }
         return !aReturnDic["return_cd"].ToString().Equals("0");
    }

    /// <summary>
    /// 返却値のエンティティ生成
    /// </summary>
    /// <returns>The to entity.</returns>
    /// <param name="iJson">I json.</param>
    protected T deserializeToEntity<T>(object iJson) where T : BaseVEntity<T>, VALVINOR.PlayerPrefsManagement.ISaveLoad
    {
        // The input is re-serialized with MiniJSON and read back with JsonUtility, which fills
        // only serializable fields whose names match the JSON keys; other keys are ignored.
        T model = ScriptableObject.CreateInstance<T>();
		string jsonData = Json.Serialize(iJson);
		if (string.IsNullOrEmpty(jsonData) || jsonData.Equals("null") || jsonData.Equals("[]")) // id that serialize ok but string is "null" or "[]"
		{
			new APILogger().LogError("Error! : Serialize failed [" +typeof(T).Name + "]");
			return null;
		}
		else {
			JsonUtility.FromJsonOverwrite(jsonData, model);
			return model;
		}
    }

    /// <summary>
    /// 返却値のエンティティ生成
    /// </summary>
    /// <returns>The to entity.</returns>
    /// <param name="iJson">I json.</param>
    protected List<T> deserializeToEntities<T>(List<object> iJsonList) where T : BaseVEntity<T>, VALVINOR.PlayerPrefsManagement.ISaveLoad
    {
        // An element that deserializes to null stays in the list as a null entry, so the count
        // always matches the input array.
        List<T> entities = new List<T>();
        foreach (object json in iJsonList)
        {
            entities.Add(deserializeToEntity<T>(json));
        }
        return entities;
    }
}
