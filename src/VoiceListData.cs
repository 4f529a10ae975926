/*
 * Maps keys to single strings read from CSV TextAssets in an asset loaded from Resources at
 * "Data/VoiceListData". Each VoiceListSet keeps one file and its parsed rows, and loadData fills
 * those rows. getStringValue returns the value of the first row with the key across the sets in
 * list order, or null if none matches.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class VoiceListData : ScriptableObject
{
    /**
     テキスト読み込みマスタ構造体
     */
    [System.Serializable]
    public class VoiceListSet
    {
        public TextAsset _voiceText;
        public List<StringKeyValue> _voiceList;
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
    
    static VoiceListData instanceValue;
    static VoiceListData instance
    {
        get
        {
            // A missing asset leaves instance null, and the static methods then throw.
            if(instanceValue == null)
                instanceValue = Resources.Load<VoiceListData>("Data/VoiceListData");
            return instanceValue;
        }
    }
    
    public List<VoiceListSet> _voices;

    //////////////////////////////////////////////////
    /**
     文字取得関数
     */
    public static string getStringValue(string iKey)
    {
        return instance.getValue(iKey);
    }

    //////////////////////////////////////////////////
    /**
     データ登録関数
     */
    public static void setVoiceListData(TextAsset iStringText)
    {
        VoiceListSet set = new VoiceListSet();
        set._voiceText = iStringText;
        set._voiceList = new List<StringKeyValue>();
        // The new set is appended, so keys already present in earlier sets keep priority.
        instance.loadData(set, true);
    }

    //////////////////////////////////////////////////
    /**
     メンバ関数：非staticです。
     */
    private string getValue(string iKey)
    {
        for (int i = 0; i < _voices.Count; i++)
        {
            for (int j = 0; j < _voices[i]._voiceList.Count; j++)
            {
                if (_voices[i]._voiceList[j]._key == iKey)
                {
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
            loadData(_voices[i], false);
        }
    }
    
    public void loadData(VoiceListSet iVoiceListSet, bool iAddData)
    {
        TextAsset textAsset = iVoiceListSet._voiceText;
        List<StringKeyValue> strList = iVoiceListSet._voiceList;
        
        //リストを空にする
        strList.Clear();

        //TextAssetがEmptyで無い場合は読み込み
        if(textAsset != null)
        {
            StringReader sr = new StringReader(textAsset.text);
            string line = string.Empty;

            //最初の一行は捨てる。
            sr.ReadLine();

            // After the skipped header row, parsing stops at the first empty line, so rows after a
            // blank line are never read.
            while (!string.IsNullOrEmpty(line = sr.ReadLine()))
            {
                // Only the first comma splits, so k,a,b gives the key k and the value a,b; a row
                // without a comma throws on index 1.
                string[] stringLine = line.Split(new char[] { ',' }, 2);
                string aKey = stringLine[0];
                string aValue = stringLine[1];
                
                strList.Add(new StringKeyValue(aKey, aValue));
            }
        }
        
        // Reloading existing sets passes false so they are not listed twice.
        if(iAddData)
        {
            _voices.Add(iVoiceListSet);
        }
    }
};
