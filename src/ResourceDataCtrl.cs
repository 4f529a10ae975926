/*
 * Looks up asset records in the resource master list. The constructor loads that list, and both
 * lookups then read the shared static list without reloading it.
 */
using System.Linq;

public class ResourceDataCtrl : DataCtrl
{
    public ResourceDataCtrl()
    {
        BaseVEntity<MResourceVEntity>.load();
    }

    /// <summary>
    /// アセット情報取得
    /// </summary>
    /// <param name="iAssetBundleName">buninderパス名</param>
    /// <param name="iAssetName">ハッシュ名</param>
    public MResourceVEntity getResourceData(string iAssetBundleName, string iAssetName)
    {
        // Both name and bundle path must match; returns the first match, or null when none match.
        return BaseVEntity<MResourceVEntity>.s_DataList.Where(arg => arg.res_nm == iAssetName && arg.res_path == iAssetBundleName).FirstOrDefault();
    }

    /// <summary>
    /// アセットバンドル名取得
    /// </summary>
    /// <param name="iAssetName">ハッシュ名</param>
    public string getAssetBundleName(string iAssetName)
    {
        MResourceVEntity resource = BaseVEntity<MResourceVEntity>.s_DataList.Where(node => node.res_nm == iAssetName).FirstOrDefault();
        if (resource == null)
        {
            // An empty string, not null, signals an unknown asset name; the first record with that
            // name wins.
            return string.Empty;
        }
        return resource.res_path;
    }
}
