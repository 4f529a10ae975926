/*
 * Talks to the game server for the shop. It posts a user id to fetch boost and room item lists,
 * posts purchases and age data, and stores the results in the entity classes' static lists. Each
 * request method is a coroutine that yields the iterator from the inherited POSTAsync, reads the
 * response text from that iterator's Current, and deserializes it with MiniJSON. Each list element
 * is copied into a fresh entity through JsonUtility.FromJsonOverwrite. Results reach the rest of
 * the game through each entity's static s_DataList together with its save and load calls. User
 * data returned by the purchase and age requests goes to UserDataCtrl.replaceUser, and purchase
 * results also go to callbacks supplied by the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using VALVINOR;

//ショップのアイテムデータを取得するデータコントローラ
public class ShopItemDataCtrl : DataCtrl
{
    //インスタンス
    private static ShopItemDataCtrl sInstance;

    //セーブ先URL
    private static readonly string SGURL = "s/gpl";
    /// <summary>
    /// Used instead of SGURL when loadAsync is called with iIsShop false; that request only fills
    /// the boost list.
    /// </summary>
    private static readonly string SGSURL = "s/gsbl";
    /// <summary>
    /// Endpoint for product purchases by id, used by the first saveAsyc overload.
    /// </summary>
    private static readonly string SSURL = "s/ssbip";
    /// <summary>
    /// Endpoint for store receipt purchases, used by the saveAsyc overload that takes
    /// PurchaseEventArgs.
    /// </summary>
    private static readonly string SSSURL = "s/ssmp";
    /// <summary>
    /// Endpoint used by saveAgeAsyc.
    /// </summary>
    private static readonly string USAURL = "u/sar";

    //プライベートコンストラクタ
    private ShopItemDataCtrl() { }

    //インスタンスを返すゲッター
    public static ShopItemDataCtrl Instance
    {
        get
        {
            // The instance is created on first access and reused afterwards, so every caller of
            // Instance shares one controller.
            if (sInstance == null)
            {
                sInstance = new ShopItemDataCtrl();
            }
            return sInstance;
        }
    }

    //非同期でサーバーから情報を取得してローカルに保存するメソッド
    public IEnumerator loadAsync(int iUserId)
    {
        // Defaults to the shop request, which parses both the boost and the room item lists.
        return this.loadAsync(iUserId, true);
    }

    //非同期でサーバーから情報を取得してローカルに保存するメソッド
    public IEnumerator loadAsync(int iUserId, bool iIsShop)
    {
        //レスポンスデータを初期化
        string aData = string.Empty;

        //パラメータを初期化
        Dictionary<string, object> aOpenWith = new Dictionary<string, object>();

        //パラメータを設定
        aOpenWith.Add("user_id", iUserId);

        //データを送信
        IEnumerator aIterator = this.POSTAsync(iIsShop ? SGURL : SGSURL, aOpenWith);
        // Yielding the inner iterator lets Unity run the request as a nested coroutine; once it
        // finishes, its Current holds the response text read on the next step.
        yield return aIterator;

        //受信データを格納
        aData = aIterator.Current.ToString();
        // The error is logged and parsing stops, so the cached lists are kept.
        if (isReturnedError(aData)) { UnityEngine.Debug.LogError("User data not returned."); yield break; }

        //受信データを文字列に変換
        Dictionary<string, object> json = (Dictionary<string, object>)BR.MiniJSON.Json.Deserialize(aData);

        //アイテムリストをインスタンス化
        List<MShopBoostItemVEntity> boostEntities = new List<MShopBoostItemVEntity>();
        List<MShopRoomItemVEntity> roomEntities = new List<MShopRoomItemVEntity>();


        // The response is expected to hold a list under each entity's s_SaveKey. Each element is
        // serialized back to a JSON string so that JsonUtility can overwrite the fields of a newly
        // created entity.
        foreach (object obj in (List<object>)json[MShopBoostItemVEntity.s_SaveKey])
        {
            MShopBoostItemVEntity entity = MShopBoostItemVEntity.CreateInstance<MShopBoostItemVEntity>();
            JsonUtility.FromJsonOverwrite(BR.MiniJSON.Json.Serialize(obj), entity);

            boostEntities.Add(entity);
        }

        // Room items are parsed only for the shop request. With iIsShop false, roomEntities stays
        // empty, so the save below replaces the stored room list with an empty one.
        if (iIsShop)
        {
            //受信データをループ
            foreach (object obj in (List<object>)json[MShopRoomItemVEntity.s_SaveKey])
            {
                //エンティティのインスタンスを生成
                MShopRoomItemVEntity aEntity = MShopRoomItemVEntity.CreateInstance<MShopRoomItemVEntity>();

                //返却値を上書き
                JsonUtility.FromJsonOverwrite(BR.MiniJSON.Json.Serialize(obj), aEntity);

                //リストに追加
                roomEntities.Add(aEntity);
            }
        }

        //結果をローカルへ保存
        MShopBoostItemVEntity.s_DataList = boostEntities;
        // Each new list replaces the static list as a whole rather than merging with entries from
        // earlier loads, and save is called after the assignment.
        MShopBoostItemVEntity.save();

        MShopRoomItemVEntity.s_DataList = roomEntities;
        MShopRoomItemVEntity.save();
    }

    //ローカルに保存した情報を返すメソッド
    public List<MShopBoostItemVEntity> getBoostItemList()
    {
        // Every call reloads before returning, and it returns the shared static list object
        // itself, so changes a caller makes to it affect that list for every other reader.
        MShopBoostItemVEntity.load();
        return MShopBoostItemVEntity.s_DataList;
    }

    //ローカルに保存した情報を返すメソッド
    public List<MShopRoomItemVEntity> getRoomItemList()
    {
        // Same reload-then-return pattern as getBoostItemList, for room items.
        MShopRoomItemVEntity.load();
        return MShopRoomItemVEntity.s_DataList;
    }

    //非同期でサーバーに情報を登録してローカルに保存するメソッド
    public IEnumerator saveAsyc(int iUserId, string iProductId, int iSaleType, UnityAction<int, int> iCallback)
    {
        //レスポンスデータを初期化
        string aData = string.Empty;
        // user starts as a new entity, so the money total at the end can be read even when the
        // server reports an error or a nonzero return_cd.
        int aMoney = 0;
        TUserVEntity user = new TUserVEntity();

        //パラメータを初期化
        Dictionary<string, object> aOpenWith = new Dictionary<string, object>();

        //パラメータを設定
        aOpenWith.Add("user_id", iUserId); //サーバー毎に異なる
        aOpenWith.Add("lang", "Japanese"); //日本語固定
        aOpenWith.Add("product_id", iProductId);

        //データを送信
        IEnumerator aIterator = this.POSTAsync(SSURL, aOpenWith);
        yield return aIterator;

        //受信データを格納
        aData = aIterator.Current.ToString();

        //受信データを文字列に変換
        Dictionary<string, object> aJson = (Dictionary<string, object>)BR.MiniJSON.Json.Deserialize(aData);

        // Local data changes only when isReturnedError passes and return_cd is 0; in every other
        // case the method goes straight to the callback.
        if (isReturnedError(aData)) { UnityEngine.Debug.LogError("User data not returned."); }
        else if (Convert.ToInt32(aJson["return_cd"]) == 0)
        {
            //Bビジネスアイテムの場合
            if (iSaleType == 3 || iSaleType == 4)
            {
                //受信データを文字列に変換
                Dictionary<string, object> json = (Dictionary<string, object>)BR.MiniJSON.Json.Deserialize(aData);

                //アイテムリストをインスタンス化
                List<MShopBoostItemVEntity> boostEntities = new List<MShopBoostItemVEntity>();


                // For sale types 3 and 4, the purchase response is also read for the boost and
                // room lists. They are parsed the same way as in loadAsync and replace both stored
                // lists.
                foreach (object obj in (List<object>)json[MShopBoostItemVEntity.s_SaveKey])
                {
                    MShopBoostItemVEntity entity = MShopBoostItemVEntity.CreateInstance<MShopBoostItemVEntity>();
                    JsonUtility.FromJsonOverwrite(BR.MiniJSON.Json.Serialize(obj), entity);

                    boostEntities.Add(entity);
                }

                //アイテムリストをインスタンス化
                List<MShopRoomItemVEntity> roomEntities = new List<MShopRoomItemVEntity>();

                //受信データをループ
                foreach (object obj in (List<object>)json[MShopRoomItemVEntity.s_SaveKey])
                {
                    //エンティティのインスタンスを生成
                    MShopRoomItemVEntity aEntity = MShopRoomItemVEntity.CreateInstance<MShopRoomItemVEntity>();

                    //返却値を上書き
                    JsonUtility.FromJsonOverwrite(BR.MiniJSON.Json.Serialize(obj), aEntity);

                    //リストに追加
                    roomEntities.Add(aEntity);
                }

                //結果をローカルへ保存
                MShopBoostItemVEntity.s_DataList = boostEntities;
                MShopBoostItemVEntity.save();


                //結果をローカルへ保存
                MShopRoomItemVEntity.s_DataList = roomEntities;
                MShopRoomItemVEntity.save();
            }

            //モデルを取得
            user = this.deserializeToEntity<TUserVEntity>(aJson[
                TUserVEntity.s_SaveKey]);
            // A missing user object is only logged, and the local user record keeps its previous
            // values.
            if (user == null){
                UnityEngine.Debug.LogError("User data not returned.");
            }
            else
            {
                //DBのモデルを置き換える
                UserDataCtrl ctrl = new UserDataCtrl();
                // The local user record is replaced with the one returned by the server.
                ctrl.replaceUser(user);
            }
        }
        // The callback receives paid plus free money, and the sale type. Example: money 120 and
        // money_free 30 give 150.
        aMoney = user.money + user.money_free;
        iCallback(aMoney, iSaleType);
        yield break;
    }

    //非同期でサーバーに情報を登録してローカルに保存するメソッド
    public IEnumerator saveAsyc(int iUserId, string iLang, string iOsType, string iStoreProductId, string iReceipt, PurchaseEventArgs iArgs, UnityAction<int, string, string, PurchaseEventArgs> iCallback)
    {
        //レスポンスデータを初期化
        string aData = string.Empty;
        // Stays empty unless the response has a purchase_id key, and is passed to the callback
        // either way.
        string aPurchaseId = string.Empty;

        //パラメータを初期化
        Dictionary<string, object> aOpenWith = new Dictionary<string, object>();

        //パラメータを設定
        aOpenWith.Add("user_id", iUserId);
        aOpenWith.Add("lang", iLang);
        aOpenWith.Add("os_type", iOsType);
        aOpenWith.Add("store_product_id", iStoreProductId);
        aOpenWith.Add("purchase_id", string.Empty); //stripeで受け付けしていないので、固定値でオーケー

        // The Unity IAP receipt is a JSON string whose Payload field is read as the signature.
        // This runs on both platforms, although only the Android branch sends the value.
        Dictionary<string, object> iSignatureData = (Dictionary<string, object>)BR.MiniJSON.Json.Deserialize(iArgs.purchasedProduct.receipt);
        string iSignature = Convert.ToString(iSignatureData["Payload"]);
        // os_type "2" selects the Android form: the whole receipt JSON goes as receipt and its
        // Payload as signature. Any other value, including "1", sends the caller's iReceipt with
        // an empty signature.
        if (iOsType == "2") //Androidの場合
        {
            aOpenWith.Add("receipt", iArgs.purchasedProduct.receipt);    //Base64 encoded transaction receipt
            aOpenWith.Add("signature", iSignature); //Base64 encoded signature of receipt

        }
        else  //iOSの場合
        {
            aOpenWith.Add("receipt", iReceipt); //Base64 encoded transaction receipt
            aOpenWith.Add("signature", string.Empty); //Base64 encoded signature of receipt

        }


        //データを送信
        IEnumerator aIterator = this.POSTAsync(SSSURL, aOpenWith);
        yield return aIterator;

        //受信データを格納
        aData = aIterator.Current.ToString();

        //受信データを文字列に変換
        Dictionary<string, object> aJson = (Dictionary<string, object>)BR.MiniJSON.Json.Deserialize(aData);

        // The user record is replaced only when there is no error and return_cd is 0.
        if (isReturnedError(aData)) { UnityEngine.Debug.LogError("User data not returned."); }
        else if (Convert.ToInt32(aJson["return_cd"]) == 0)
        {

            //モデルを取得
            TUserVEntity aUserEntity = this.deserializeToEntity<TUserVEntity>(aJson[
                TUserVEntity.s_SaveKey]);
            if (aUserEntity == null)
            {
                UnityEngine.Debug.LogError("User data not returned.");
            }
            else
            {
                //DBのモデルを置き換える
                UserDataCtrl ctrl = new UserDataCtrl();
                ctrl.replaceUser(aUserEntity);
            }
        }

        if (aJson.ContainsKey("purchase_id"))
        {
            aPurchaseId = Convert.ToString(aJson["purchase_id"]);
        }
        // The callback gets the server's return_cd, the product id, the purchase id (possibly
        // empty) and the same event args the caller passed in.
        iCallback(Convert.ToInt32(aJson["return_cd"]), iStoreProductId, aPurchaseId, iArgs);
    }



    //非同期でサーバーに情報を登録してローカルに保存するメソッド
    public IEnumerator saveAgeAsyc(int iUserId, string iLang, int iYear, int iMonth)
    {
        //レスポンスデータを初期化
        string aData = string.Empty;

        //パラメータを初期化
        Dictionary<string, object> aOpenWith = new Dictionary<string, object>();

        //パラメータを設定
        aOpenWith.Add("user_id", iUserId);
        aOpenWith.Add("lang", iLang);
        aOpenWith.Add("year", iYear);
        // year and month are sent exactly as given; this method checks no range.
        aOpenWith.Add("month", iMonth);

        //データを送信
        IEnumerator aIterator = this.POSTAsync(USAURL, aOpenWith);
        yield return aIterator;

        //受信データを格納
        aData = aIterator.Current.ToString();

        //受信データを文字列に変換
        Dictionary<string, object> aJson = (Dictionary<string, object>)BR.MiniJSON.Json.Deserialize(aData);

        // Unlike the saveAsyc overloads, this method has no callback and stops on an error
        // response, so its only effect is on the local user record.
        if (isReturnedError(aData)) { UnityEngine.Debug.LogError("User data not returned."); yield break; }

        if (Convert.ToInt32(aJson["return_cd"]) == 0)
        {
            //モデルを取得
            TUserVEntity aUserEntity = this.deserializeToEntity<TUserVEntity>(aJson[
                TUserVEntity.s_SaveKey]);
            if (aUserEntity == null)
            {
                UnityEngine.Debug.LogError("User data not returned.");
                yield break;
            }

            //DBのモデルを置き換える
            UserDataCtrl ctrl = new UserDataCtrl();
            ctrl.replaceUser(aUserEntity);
        }
        yield break;

    }




}
