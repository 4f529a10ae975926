/*
 * Holds localized strings per language in an asset loaded from Resources at "Data/StringData".
 * Each LanguageSet pairs a language name with a CSV TextAsset whose rows loadData parses into key
 * and value pairs. A lookup uses the current system language from AppCtrl when a set with that
 * name exists, and otherwise falls back to the default language for keys that set lacks.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class StringData : ScriptableObject
{
    /**
     テキスト読み込みマスタ構造体
     */
    [System.Serializable]
    public class LanguageSet
    {
        /// <summary>
        /// Compared with SystemLanguage.ToString(), so it must hold the enum name, for example
        /// "English".
        /// </summary>
        public string _language;
        public TextAsset _stringText;
        public List<StringKeyValue> _dataList;
    }
    
    [System.Serializable]
    public class StringKeyValue
    {
        public StringKeyValue(string iKey, string iValue)
        {
            _key = iKey;
            _value = iValue;
        }
        
        public string _key;
        public string _value;
    }
    
    static StringData instanceValue;
    static StringData instance
    {
        get
        {
            // Loaded once on first use; if the asset is missing, every static member throws when
            // it reaches instance.
            if(instanceValue == null)
                instanceValue = Resources.Load<StringData>("Data/StringData");
            return instanceValue;
        }
    }

    public SystemLanguage _defaultLanguage = SystemLanguage.Japanese;
    public static SystemLanguage defaultLanguage
    {
        get
        {
            return instance._defaultLanguage;
        }
    }
    
    public List<LanguageSet> _languages;
    
    //////////////////////////////////////////////////
    /**
     文字取得関数
     */
    public static string getStringValue(string iKey)
    {
        return instance.getValue(iKey);
    }
    
    public static string getStringValue(string iKey, SystemLanguage iLanguage)
    {
        return instance.getValue(iKey, iLanguage);
    }

    //////////////////////////////////////////////////
    /**
     データ取得関数
     */
    public static string[] getKeys()
    {
        // Returns null when no set carries the default language's name, and otherwise the keys in
        // file order.
        LanguageSet defaultData = instance._languages.Where(arg => arg._language == instance._defaultLanguage.ToString()).FirstOrDefault();
        if (defaultData == null) return null;
        
        return defaultData._dataList.Select(arg => arg._key).ToArray();
    }
    
    public static string[] getValidLanguages()
    {
        return instance._languages.Select(arg => arg._language).ToArray();
    }

    //////////////////////////////////////////////////
    /**
     データ登録関数
     */
    public static void setLanguageData(string iLanguage, TextAsset iStringText)
    {
        LanguageSet set = new LanguageSet();
        set._language = iLanguage;
        set._stringText = iStringText;
        set._dataList = new List<StringKeyValue>();
        // The new set is parsed and appended, so a set with the same language name already in
        // _languages is kept and is searched before it.
        instance.loadData(set, true);
    }

    //////////////////////////////////////////////////
    /**
     メンバ関数：非staticです。
     */
    public string getValue(string iKey)
    {
        // This only checks whether a set with the system language's name exists; the lookup itself
        // happens in the two-argument overload.
        for (int i = 0; i < _languages.Count; i++)
        {
            if (_languages[i]._language == AppCtrl.systemLanguage.ToString())
            {
                return getValue(iKey, AppCtrl.systemLanguage);
            }
        }
        return getValue(iKey, _defaultLanguage);
    }
    
    public string getValue(string iKey, SystemLanguage iLanguage)
    {
        string outValue = string.Empty;
        for (int i = 0; i < _languages.Count; i++)
        {
            // Sets of neither the requested nor the default language are skipped. The default
            // comes from the static property, meaning the loaded asset, not this object's own
            // field.
            if (_languages[i]._language != iLanguage.ToString() && _languages[i]._language != defaultLanguage.ToString()) continue;
            
            for (int j = 0; j < _languages[i]._dataList.Count; j++)
            {
                if (_languages[i]._dataList[j]._key != iKey) continue;
                
                // A hit in the default language is only remembered, and the search goes on in case
                // a requested-language set has the key. Example: asking for English with a key
                // present in Japanese and English returns the English value whatever the set
                // order; if English lacks it, the Japanese value comes back; if neither has it, an
                // empty string.
                if (_languages[i]._language == defaultLanguage.ToString())
                {
                    outValue = _languages[i]._dataList[j]._value;
                    continue;
                }
                
                return _languages[i]._dataList[j]._value;
            }
        }
        return outValue;
    }

    //////////////////////////////////////////////////
    /**
     遅延読み込み用
     */
    [ContextMenu("Load")]
    public void loadData()
    {
        for (int i = 0; i < _languages.Count; i++)
        {
            // Re-parses every set in place without adding it to _languages again.
            loadData(_languages[i], false);
        }
    }
    
    /// <summary>
    /// The file's first line is a header and is skipped. Reading stops at the first empty line, so
    /// any rows after a blank line are dropped. Only the first comma splits key from value, and a line
    /// with no comma throws on index 1.
    /// </summary>
    public void loadData(LanguageSet iLanguageSet, bool iAddData)
    {
        TextAsset textAsset = iLanguageSet._stringText;
        List<StringKeyValue> strList = iLanguageSet._dataList;
        
        //リストを空にする
        strList.Clear();

        //TextAssetがEmptyで無い場合は読み込み
        if(textAsset != null)
        {
            StringReader sr = new StringReader(textAsset.text);
            string line = string.Empty;

            //最初の一行は捨てる。
            sr.ReadLine();

            while (!string.IsNullOrEmpty(line = sr.ReadLine()))
            {
                // Example: the line greet,Hello, world gives the key greet and the value Hello,
                // world.
                string[] stringLine = line.Split(new char[] { ',' }, 2);
                string aKey = stringLine[0];
                string aValue = stringLine[1];
                
                strList.Add(new StringKeyValue(aKey, aValue));
            }
        }
        
        // setLanguageData passes true, and the parameterless loadData passes false.
        if(iAddData)
        {
            _languages.Add(iLanguageSet);
        }
    }
};
