/*
 * Maps keys to three strings each, read from CSV TextAssets in an asset loaded from Resources at
 * "Data/VoiceData". Each VoiceSet holds one file and its parsed rows. getStringValue returns the
 * list for the first row with that key across the sets in list order, or null if none matches.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class VoiceData : ScriptableObject
{
    /**
     テキスト読み込みマスタ構造体
     */
    [System.Serializable]
    public class VoiceSet
    {
        public TextAsset _voiceText;
        public List<StringKeyValue> _voiceList;
    }
    
    [System.Serializable]
    public class StringKeyValue
    {
        public string _key;
        
        public List<string> _value;

        /////////////////////

        public StringKeyValue(string iKey, List<string> iValue)
        {
            _key = iKey;
            // The incoming list is copied, so the caller may reuse its own list.
            _value = new List<string>();
            for (int i = 0; i < iValue.Count; i++)
            {
                _value.Add(iValue[i]);
            }
        }
    }
    
    static VoiceData instanceValue;
    static VoiceData instance
    {
        get
        {
            if(instanceValue == null)
                instanceValue = Resources.Load<VoiceData>("Data/VoiceData");
            return instanceValue;
        }
    }
    
    public List<VoiceSet> _voices;

    //////////////////////////////////////////////////
    /**
     文字取得関数
     */
    public static List<string> getStringValue(string iKey)
    {
        return instance.getValue(iKey);
    }

    //////////////////////////////////////////////////
    /**
     データ登録関数
     */
    public static void setVoiceData(TextAsset iStringText)
    {
        VoiceSet set = new VoiceSet();
        set._voiceText = iStringText;
        set._voiceList = new List<StringKeyValue>();
        // The set is appended after the existing ones, so a key already present in an earlier set
        // still wins.
        instance.loadData(set, true);
    }

    //////////////////////////////////////////////////
    /**
     メンバ関数：非staticです。
     */
    private List<string> getValue(string iKey)
    {
        for (int i = 0; i < _voices.Count; i++)
        {
            for (int j = 0; j < _voices[i]._voiceList.Count; j++)
            {
                if (_voices[i]._voiceList[j]._key == iKey)
                {
                    // The stored list itself is returned, so a caller that changes it also changes
                    // what later lookups see.
                    return _voices[i]._voiceList[j]._value;
                }
            }
        }
        return null;
    }

    //////////////////////////////////////////////////
    /**
     遅延読み込み用
     */
    [ContextMenu("Load")]
    public void loadData()
    {
        for (int i = 0; i < _voices.Count; i++)
        {
            // Re-parses each set in place without listing it again.
            loadData(_voices[i], false);
        }
    }
    
    public void loadData(VoiceSet iVoiceSet, bool iAddData)
    {
        TextAsset textAsset = iVoiceSet._voiceText;
        List<StringKeyValue> strList = iVoiceSet._voiceList;
        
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
                // This reader splits on every comma. Example: k,a,b,c,d keeps a, b and c and drops
                // d, and a row with fewer than four columns throws IndexOutOfRangeException.
                string[] stringLine = line.Split(',');
                string aKey = stringLine[0];
                List<string> aValue = new List<string>();
                // Takes exactly columns 1 to 3.
                for (int i = 1; i < 1 + 3; i++)
                {
                    aValue.Add(stringLine[i]);
                }
                
                strList.Add(new StringKeyValue(aKey, aValue));
            }
        }
        
        if(iAddData)
        {
            _voices.Add(iVoiceSet);
        }
    }
};
