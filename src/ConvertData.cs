using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Converts master tables between MiniJSON lists or dictionaries and ScriptableObject entities, and
/// builds entity class names from table names.
/// </summary>
public class ConvertData
{
	/// <summary>
	/// json形式のリストをEntityリストへ変換
	/// </summary>
	/// <returns>The json list to entity list.</returns>
	/// <param name="iJsonList">I json list.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static List<T> convertJsonListToEntityList<T>(IList iJsonList) where T : ScriptableObject
	{
		// Null and empty input both give null rather than an empty list, so callers must check for
		// null.
		if (iJsonList == null || iJsonList.Count == 0)
		{
			return null;
		}

		List<T> l_EntityList = new List<T>();

		for (int i = 0; i < iJsonList.Count; i++)
		{
			// Every item must be an IDictionary, or the cast throws. Item order is kept.
			T l_Element = convertJsonDictToEntity<T>((IDictionary)iJsonList[i]);

			l_EntityList.Add(l_Element);
		}

		return l_EntityList;
	}

	/// <summary>
	/// ElementのリストをJson形式のリストに変換
	/// </summary>
	/// <returns>The entity list to json list.</returns>
	/// <param name="iEntityList">I entity list.</param>
	/// <typeparam name="T">The 1st type parameter. ScriptableObject Class</typeparam>
	public static string convertEntityListToJsonList<T>(List<T> iEntityList)
	{
		// Null or empty input gives null rather than "[]".
		if (iEntityList == null || iEntityList.Count == 0)
		{
			return null;
		}

		// The array brackets and commas are added by hand because JsonUtility.ToJson serializes
		// one object, not a top-level list. For two items the result is "[{...},{...}]".
		string l_JsonText = "[";

		for (int i = 0; i < iEntityList.Count; i++)
		{
			string l_Json = JsonUtility.ToJson(iEntityList[i]);
			l_JsonText += l_Json;

			if (i != iEntityList.Count - 1)
			{
				l_JsonText += ",";
			}
		}

		l_JsonText += "]";

		return l_JsonText;
	}

    /// <summary>
    /// Jsonから変換
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="iJsonDict"></param>
    /// <returns></returns>
    public static T convertJsonDictToEntity<T>(IDictionary iJsonDict) where T : ScriptableObject
    {
        // The dictionary is turned back into text because JsonUtility only reads JSON strings.
        // Keys with no matching field are ignored, and fields with no key keep their defaults.
        string l_JsonData = BR.MiniJSON.Json.Serialize(iJsonDict);

		// ScriptableObjects must be created with CreateInstance, not new.
		T l_EntityData = ScriptableObject.CreateInstance<T>();
        JsonUtility.FromJsonOverwrite(l_JsonData, l_EntityData);

		return l_EntityData;
    }

	/// <summary>
	/// Example: "mst_area_ids" becomes "Mst_Area_Ids", then loses its last character to give
	/// "Mst_Area_Id", then gets "VEntity" appended to give "Mst_Area_IdVEntity", and finally has
	/// the underscores removed to give "MstAreaIdVEntity".
	/// </summary>
	public static string convertTableToClass(string iTableName)
	{
		char[] l_CharArray = iTableName.ToCharArray();

		for (int i = 0 ; i < l_CharArray.Length ; i++ )
		{
			if (i == 0)
			{
				l_CharArray[i] = char.ToUpper(l_CharArray[i]);
			}

			if (l_CharArray[i].Equals('_'))
			{
				// The letter after each underscore is capitalised before the underscores are
				// stripped.
				l_CharArray[i + 1] = char.ToUpper(l_CharArray[i + 1]);
			}
		}

		string l_String = new string(l_CharArray);

		// mst_xxxxxxx なので最後の“s”、残りの“_”を取る
		l_String = l_String.Remove(l_String.Length - 1);
		l_String += "VEntity";
		return l_String.Replace("_", string.Empty);
	}

	/// <summary>
	/// Parses with the current culture and rewrites the value as, for example, "2020-01-02
	/// 03:04:05". Unparseable text throws.
	/// </summary>
	public static string formatDateTime(string iDate)
	{
		return System.DateTime.Parse(iDate).ToString("yyyy-MM-dd HH:mm:ss");
	}
}
