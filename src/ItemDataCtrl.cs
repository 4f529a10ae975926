/*
 * Loads three master tables (items, item points and boosts) one after another with no parameters,
 * and exposes each cached list through a getter that reloads it first.
 */
using BR.MiniJSON;
using System.Collections;
using System.Collections.Generic;

public class ItemDataCtrl : DataCtrl
{
    public ItemDataCtrl() { }

    #region Functions
    /// <summary>
    /// アイテム関連
    /// </summary>
    /// <returns></returns>
    public IEnumerator loadAsync()
    {
        // Each nested coroutine is yielded in turn, so each request finishes before the next one
        // starts.
        yield return POSTEntityAsync<MItemVEntity>("it/gil", null);
        yield return POSTEntityAsync<MItemPointVEntity>("it/gipl", null);

        yield return POSTEntityAsync<MItemBoostVEntity>("it/gibl", null);
    }

    public List<MItemVEntity> getItemList()
    {
        MItemVEntity.load();

        return MItemVEntity.s_DataList;
    }

    public List<MItemPointVEntity> getItemPointList()
    {
        MItemPointVEntity.load();

        return MItemPointVEntity.s_DataList;
    }

    public List<MItemBoostVEntity> getBoostList()
    {
        MItemBoostVEntity.load();

        return MItemBoostVEntity.s_DataList;
    }
    #endregion
}
