/*
 * Turns area enums into display names by indexing string arrays with each enum's integer value,
 * and offers generic int-to-enum and string-to-enum conversion.
 */
using UnityEngine;
using System;

/// <summary>
/// ENUMを返します
/// </summary>
public class EnumCtrl : MonoBehaviour
{
    private static class AreaTypeExt
    {
        public static string DisplayName(AreaType areaType)
        {
            // The array order must follow the enum values: China = 2 reads names[2], and a value
            // outside 0–4 throws IndexOutOfRangeException.
            string[] names = { "日本", "韓国", "中国", "タイ", "インド" };
            return names[(int)areaType];
        }
    }

    private static class RecipeAreaTypeExt
    {
        public static string DisplayName(RecipeAreaType recipeAreaType)
        {
            string[] names = { "エリア無し", "エリア1", "エリア2", "イベント1", "イベント2", "イベント3", "イベント4" };
            return names[(int)recipeAreaType];
        }
    }

    //数値をenumに変換して返します
    public static TEnum ConvertInteger<TEnum>(int iCount)
    {
        // Enum.ToObject does not check that the value is defined, so 9 gives an unnamed enum value
        // rather than an error.
        return (TEnum)Enum.ToObject(typeof(TEnum), iCount);
    }

    //文字列をenumに変換して返します
    public static TEnum ConvertString<TEnum>(string iString)
    {
        // Enum.Parse is case-sensitive and throws ArgumentException for an unknown name.
        return (TEnum)Enum.Parse(typeof(TEnum), iString);
    }
    #region  国データ
    public enum AreaType
    {
        Japan = 0,//日本
        Koria = 1,//韓国
        China = 2,//中国 
        Thailand = 3,//タイ
        India = 4,//インド
    }

    public AreaType _areaType;
    public string setArea(AreaType iAreaType)
    {
        return AreaTypeExt.DisplayName(iAreaType);
    }

    public enum RecipeAreaType
    {
        NoneArea = 0,//国無し
        Area1 = 1,
        Area2 = 2,
        Event1 = 3,
        Event2 = 4,
        Event3 = 5,
        Event4 = 6,
    }

    public RecipeAreaType _recipeAreaType;
    public string setRecipeArea(RecipeAreaType irecipeAreaType)
    {
        return RecipeAreaTypeExt.DisplayName(irecipeAreaType);
    }

    #endregion

}
