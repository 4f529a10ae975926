/*
 * Keeps every loaded entity of type T in one static list per closed generic type, and persists
 * that list through SaveData as a marker entry, a count and one JSON string per index. load
 * rebuilds the list from those entries. addData registers the type with SaveData when it creates
 * the list during play. updateJsonList merges incoming dictionaries into the list by id, and
 * updateSendFlg clears the send flag on matching ids and then saves. getSendDatas packs the
 * entries whose is_send is 1 into JSON chunks, and OnDestroy drops an instance from the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VALVINOR.PlayerPrefsManagement;
using System.Linq;

/**
 * Vision3 Entity用ベースクラス
 */
public class BaseVEntity<T> : ScriptableObject where T : BaseVEntity<T>, ISaveLoad
{
    /// <summary>
    /// ID
    /// </summary>
    public int id;

    /// <summary>
    /// 送信フラグ
    /// </summary>
    public int is_send;

    /// <summary>
    /// データ保持用
    /// </summary>
    public static List<T> s_DataList;

    #region ISaveLoad

    /// <summary>
    /// 保存用のキー
    /// </summary>
    public static string s_SaveKey { get { return typeof(T).Name; } }

    #endregion // ISaveLoad

    #region Base Static Function

    /// <summary>
    /// データ追加
    /// </summary>
    public static void addData(T iData)
    {
        // The list is created on the first add, so SaveData registration happens at that moment;
        // load resets the list to null, so registration runs again on the first add after each
        // load.
        if (s_DataList == null)
        {
            if (Application.isPlaying)
            {
                SaveData.GetInstance().addRegister(s_SaveKey, iData);
            }
            s_DataList = new List<T>();
        }
        s_DataList.Add(iData);
    }

    /// <summary>
    /// データ削除
    /// </summary>
    public static void removeData(T iData)
    {
        if (s_DataList == null || !s_DataList.Contains(iData))
        {
            return;
        }
        s_DataList.Remove(iData);
    }

    /// <summary>
    /// データ保存
    /// </summary>
    public static void save()
    {
        if (s_DataList == null)
        {
            return;
        }

        SaveData saveData = SaveData.GetInstance();

        int aCount = s_DataList.Count;

        // load checks for this marker value. With an empty list the marker and a count of 0 are
        // still written, and a later load then leaves the list null because addData is never
        // called.
        saveData.set(string.Empty, s_SaveKey, "savedata");
        saveData.set(string.Empty, s_SaveKey + "_count", aCount);

        for (int i = 0; i < aCount; i++)
        {
            // JsonUtility writes only fields Unity can serialize, such as id and is_send.
            string jsonString = JsonUtility.ToJson(s_DataList[i]);
            saveData.set(i.ToString(), s_SaveKey, jsonString);
        }
    }

    /// <summary>
    /// データ削除
    /// </summary>
    public static void clear()
    {
        SaveData saveData = SaveData.GetInstance();
        int aCount = saveData.get(string.Empty, s_SaveKey + "_count", 0);

        // Entries are deleted by name straight through PlayerPrefs; the count is read first
        // because the loop needs it before its own key is gone.
        PlayerPrefs.DeleteKey(s_SaveKey + "_count");
        for (int i = 0; i < aCount; i++)
        {
            PlayerPrefs.DeleteKey(i.ToString() + "_" + s_SaveKey);
        }
        PlayerPrefs.DeleteKey(s_SaveKey);
        if (s_DataList != null)
        {
            s_DataList.Clear();
        }
    }

    /// <summary>
    /// 保存データの読み込み
    /// </summary>
    public static void load()
    {
        // Resetting first makes every reload start from an empty list; entities from an earlier
        // load are not destroyed here.
        s_DataList = null;
        SaveData saveData = SaveData.GetInstance();
        if (saveData != null && !string.IsNullOrEmpty(saveData.get(string.Empty, s_SaveKey, string.Empty)))
        {
            int aCount = saveData.get(string.Empty, s_SaveKey + "_count", 0);
            for (int i = 0; i < aCount; i++)
            {
                // Each stored entry becomes a fresh ScriptableObject whose fields are overwritten
                // from the saved JSON.
                T aData = ScriptableObject.CreateInstance<T>();
                string jsonString = saveData.get(i.ToString(), s_SaveKey, "");

                JsonUtility.FromJsonOverwrite(jsonString, aData);

                addData(aData);
            }
        }
        else
        {
            // Reached when SaveData is missing and also when no marker was saved; s_DataList stays
            // null in both cases.
            Debug.logger.Log(s_SaveKey, "Instance of 'SaveData' is null.");
        }
    }


    #endregion // Base Static Function

	/// <summary>
	/// Keeps the static list from holding instances that Unity has destroyed.
	/// </summary>
	private void OnDestroy()
	{
        removeData(this as T);
	}

	#region ISaveLoad

	/// <summary>
	/// Both ISaveLoad methods ignore the SaveData argument and work on the static list of T.
	/// </summary>
	public void load(SaveData saveData)
	{
		load();
	}

	public void save(SaveData saveData)
    {
        save();
    }

    #endregion // ISaveLoad

    /// <summary>
    /// jsonListの更新処理
    /// </summary>
    public static bool updateJsonList(IList iUpdateJsonList)
    {
        // Returns false only for null or empty input, and otherwise true even if nothing changed;
        // nothing is saved here, so changes stay in memory until save runs.
        if (iUpdateJsonList == null || iUpdateJsonList.Count == 0)
        {
            return false;
        }
        if (s_DataList == null)
        {
            load();
        }
        for (int i = 0; i < iUpdateJsonList.Count; i++)
        {
            IDictionary aData = (IDictionary)iUpdateJsonList[i];
            object aDeletedFlg = aData["is_deleted"];

            T aUpdateData = ConvertData.convertJsonDictToEntity<T>(aData);
            if (s_DataList != null && s_DataList.Count > 0)
            {
                //既存データの検索
                T aFindData = s_DataList.FirstOrDefault(node => node.id == aUpdateData.id);

                // Only the first stored entity with the same id is removed, and the update is
                // appended, so a replaced entry moves to the end of the list.
                if (aFindData != null)
                {
                    removeData(aFindData);
                }
            }

            // Example: an input with id 5 and is_deleted 1 removes the stored id 5 and adds
            // nothing, while is_deleted 0 replaces it. The flag is compared as text, so only a
            // value whose ToString is "0" keeps the entity.
            if (aDeletedFlg.ToString() == "0")
            {
                addData(aUpdateData);
            }
        }
        return true;
    }

    /// <summary>
    /// 送信フラグ更新処理
    /// </summary>
    public static bool updateSendFlg(IList iUpdateJsonList)
    {
        if (iUpdateJsonList == null || iUpdateJsonList.Count == 0)
        {
            return false;
        }
        if (s_DataList == null)
        {
            load();
        }
        for (int i = 0; i < iUpdateJsonList.Count; i++)
        {
            IDictionary aData = (IDictionary)iUpdateJsonList[i];
            T aUpdateData = ConvertData.convertJsonDictToEntity<T>(aData);
            if (s_DataList != null && s_DataList.Count > 0)
            {
                //既存データの検索
                T aFindData = s_DataList.FirstOrDefault(node => node.id == aUpdateData.id);

                if (aFindData != null)
                {
                    // Input ids with no stored match are skipped.
                    aFindData.is_send = 0;
                }
            }
        }
        // Saves even when no id matched.
        save();
        return true;
    }

    /// <summary>
    /// 送信データの取得
    /// </summary>
    public static List<string> getSendDatas(int iChunkSize)
    {
        if (iChunkSize <= 0)
        {
            return null;
        }

        if (s_DataList == null)
        {
            load();
        }
        if (s_DataList == null)
        {
            return null;
        }

        // Only entries whose is_send is exactly 1 are sent; null, not an empty list, comes back
        // when none qualify.
        List<T> aData = s_DataList.Where(node => node.is_send == 1).ToList();
        if (aData == null || aData.Count == 0)
        {
            return null;
        }

        List<string> aResult = new List<string>();
        // Example: 5 pending entries with a chunk size of 2 give chunks of 2, 2 and 1, so three
        // JSON strings.
        while (aData.Any())
        {
            List<T> aListAtId = aData.Take(iChunkSize).ToList();
            aResult.Add(ConvertData.convertEntityListToJsonList<T>(aListAtId));
            aData = aData.Skip(iChunkSize).ToList();
        }

        return aResult;
    }

}
