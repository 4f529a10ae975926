/*
 * Fetches the accessory store item list for a user from the server and saves it in
 * MStoreItemVEntity's static list, then reports two values from the response to a callback. One
 * shared instance is reached through Instance. getStoreItemList later reloads and returns the
 * stored list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using VALVINOR;

//アクセサリー購入画面のデータコントローラ
public class StoreItemDataCtrl : DataCtrl
{
    //インスタンス
    private static StoreItemDataCtrl sInstance;

    //セーブ先URL
    private static readonly string SURL = "s/gspl";

    //プライベートコンストラクタ
    private StoreItemDataCtrl() { }

    //インスタンスを返すゲッター
    public static StoreItemDataCtrl Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new StoreItemDataCtrl();
            }
            return sInstance;
        }
    }

    //非同期でサーバーから情報を取得してローカルに保存するメソッド
    public IEnumerator loadAsyc(int iUserId, UnityAction<int, int> iCallBack)
    {
        //レスポンスデータを初期化
        string aData = string.Empty;

        //パラメータを初期化
        Dictionary<string, object> aOpenWith = new Dictionary<string, object>();

        //パラメータを設定
        aOpenWith.Add("user_id", iUserId);

        //データを送信
        IEnumerator aIterator = this.POSTAsync(SURL, aOpenWith);
        yield return aIterator;

        //受信データを格納
        aData = aIterator.Current.ToString();
        if (isReturnedError(aData)) { UnityEngine.Debug.LogError("User data not returned."); }

        //受信データを文字列に変換
        Dictionary<string, object> aJson = (Dictionary<string, object>)BR.MiniJSON.Json.Deserialize(aData);

        //アイテムリストをインスタンス化
        List<MStoreItemVEntity> entities = new List<MStoreItemVEntity>();

        //受信データをループ
        foreach (object a in (List<object>)aJson[MStoreItemVEntity.s_SaveKey])
        {
            //エンティティのインスタンスを生成
            MStoreItemVEntity aEntity = MStoreItemVEntity.CreateInstance<MStoreItemVEntity>();

            //返却値を上書き
            JsonUtility.FromJsonOverwrite(BR.MiniJSON.Json.Serialize(a), aEntity);

            //リストに追加
            entities.Add(aEntity);
        }

        //結果をローカルへ保存
        MStoreItemVEntity.s_DataList = entities;
        // The parsed list replaces the stored one as a whole.
        MStoreItemVEntity.save();

        // After the list is saved, the callback receives the response's AgeType first and
        // RemainingMoney second, both converted to int.
        iCallBack((Convert.ToInt32(aJson["AgeType"])), (Convert.ToInt32(aJson["RemainingMoney"])));
    }

    //ローカルに保存した情報を返すメソッド
    public List<MStoreItemVEntity> getStoreItemList()
    {
        MStoreItemVEntity.load();
        return MStoreItemVEntity.s_DataList;
    }
}
