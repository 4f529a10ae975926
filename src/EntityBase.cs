using UnityEngine;
using System.Collections.Generic;
using VALVINOR.PlayerPrefsManagement;

public partial class EntityBase<T> : ScriptableObject where T : UnityEngine.Object, ISaveLoad {
	/// <summary>
	/// One list is shared per entity type T and stays null until the first addData.
	/// </summary>
	public static List<T> s_DataList;

	/// <summary>
	/// SaveData Key
	/// </summary>
	/// <value>The s save key.</value>
	private static string s_SaveKey { get { return typeof(T).Name; } }

	/// <summary>
	/// DataListを追加
	/// </summary>
	/// <param name="iData"></param>
	public static void addData(T iData) {

		// Registration with SaveData happens only when the list is first created, and only in play
		// mode. Later adds are not registered again.
		if (s_DataList == null) {
			if (Application.isPlaying) {
				SaveData.GetInstance().addRegister(s_SaveKey, iData, false, null);
			}
			s_DataList = new List<T>();
		}
		s_DataList.Add(iData);
	}

	/// <summary>
	/// DataListを削除
	/// </summary>
	/// <param name="iData"></param>
	public static void removeData(T iData) {
		// Removing an item that is absent, or removing from a null list, does nothing.
		if (s_DataList == null || !s_DataList.Contains(iData)) {
			return;
		}

		s_DataList.Remove(iData);
	}

	/// <summary>
	/// [保存]
	/// </summary>
	public static void save() {
		// A null list writes nothing, so whatever was saved before stays as it was.
		if (s_DataList == null) {
			return;
		}

		SaveData l_SaveData = SaveData.GetInstance();

		// DataListの数を保存
		int l_MAX = s_DataList.Count;
		// The count is stored under the type name plus "_count", for example
		// "MEnemyVEntity_count".
		l_SaveData.set(string.Empty, s_SaveKey + "_count", l_MAX);

		// 全データ保存
		for (int i = 0; i < l_MAX; ++i) {

			string l_Json = JsonUtility.ToJson(s_DataList[i]);
			Debug.Log(l_Json);

			// Each item is stored under its index with the type name as key, from 0 to count-1.
			l_SaveData.set(i.ToString(), s_SaveKey, l_Json);
		}
	}

	/// <summary>
	/// [クリア]
    /// 
    /// ポイントはあくまでセーブデータのクリア
	/// </summary>
	public static void clear() {

		SaveData l_SaveData = SaveData.GetInstance();
        // Only the saved data for this type is removed. The in-memory s_DataList is left
        // unchanged.
        l_SaveData.unregister(s_SaveKey);
	}

	/// <summary>
	/// [読み込み]
	/// </summary>
	public static void load() {
		// The list is rebuilt from the saved rows, so addData registers the type again in play mode.
		s_DataList = null;

		SaveData l_SaveData = SaveData.GetInstance();
		if (l_SaveData == null) {
			Debug.Log(s_SaveKey + ": Instance of 'SaveData' is null.");
			return;
		}

		// save() writes no marker, so the count alone says how many rows there are.
		int l_MAX = l_SaveData.get(string.Empty, s_SaveKey + "_count", 0);

		for (int i = 0; i < l_MAX; ++i) {
			T l_Data = ScriptableObject.CreateInstance(typeof(T)) as T;
			JsonUtility.FromJsonOverwrite(l_SaveData.get(i.ToString(), s_SaveKey, string.Empty), l_Data);
			addData(l_Data);
		}
	}

    /// <summary>
    /// 読み込み
    /// </summary>
    public void load(SaveData saveData)
    {
		// The instance method forwards to the table-wide static load, and the passed SaveData is
		// not used.
		EntityBase<T>.load();
	}

    /// <summary>
    /// 保存
    /// </summary>
    public void save(SaveData saveData)
    {
		// This saves the whole shared list, not just this instance.
		EntityBase<T>.save();
    }
}
