/*
 * Loads stage-select data from the server into the BaseVEntity caches and answers scene queries by
 * reloading and joining those caches. loadStageDataAsync takes one combined reply for stages and
 * user areas, swapping in the event stage list when asked, then fetches maps and user stages. The
 * getters rely on that having run and on the lists being filled. The boost calls read the boost
 * cache or post a new selection. The two unlock calls refresh the stored user and yield the
 * server's return_cd.
 */
using System.Collections;
using System.Collections.Generic;
using BR.MiniJSON;
using UnityEngine;
using System;
using System.Linq;

public class SelectStageDataCtrl : DataCtrl
{
    public SelectStageDataCtrl() : base()
    { }

    // ======================================================================
    // Async Methods

    /// <summary>
    /// Performs all async calls for initializing the user data required by select stage scene.
    /// </summary>
    public IEnumerator loadUserDataAsyc()
    {

        // The two requests run in order; the second starts only after the first iterator finishes.
        yield return POSTEntityAsync<TUserAvatarListVEntity>("a/gmal");

        yield return POSTEntityAsync<TUserItemBoostVEntity>("it/guibl");
    }

    /// <summary>
    /// Performs all async calls for initializing stage data required by select stage scene.
    /// </summary>
    public IEnumerator loadStageDataAsync( bool iIsEvent )
    {

        IEnumerator iterator = POSTAsync("st/gnml");
        yield return iterator;

        Dictionary<string, object> json = (Dictionary<string, object>)Json.Deserialize(iterator.Current.ToString());
        // Outside event mode, the stage list comes from the same reply as the user areas; in event
        // mode, it is replaced by a separate "st/geml" fetch.
        if (!iIsEvent)
        {
            List<MStageVEntity> msVEntities = deserializeToEntities<MStageVEntity>((List<object>)json[BaseVEntity<MStageVEntity>.s_SaveKey]);
            BaseVEntity<MStageVEntity>.s_DataList = msVEntities;
            BaseVEntity<MStageVEntity>.save();
        }
        else
        {
            iterator = POSTEntityAsync<MStageVEntity>("st/geml", null, false);
            yield return iterator;
            // The as-cast stores null rather than throwing when Current is not a stage list.
            BaseVEntity<MStageVEntity>.s_DataList = iterator.Current as List<MStageVEntity>;
            BaseVEntity<MStageVEntity>.save();
        }

        // User areas are always taken from the first reply, in both modes.
        List<TUserAreaVEntity> utaVEntities = deserializeToEntities<TUserAreaVEntity>((List<object>)json[BaseVEntity<TUserAreaVEntity>.s_SaveKey]);
        BaseVEntity<TUserAreaVEntity>.s_DataList = utaVEntities;
        BaseVEntity<TUserAreaVEntity>.save();

        // map_type is "1" for event maps and "0" otherwise.
        yield return POSTEntityAsync<MMapVEntity>("st/gml", new Dictionary<string, object>() { { "map_type", iIsEvent ? "1" : "0" } });

        yield return POSTEntityAsync<TUserStageVEntity>("st/guns");

        yield break;
    }

    public IEnumerator loadEventStagesAsync()
    {
        IEnumerator iterator = POSTEntityAsync<MStageVEntity>("st/geml", null, false);
        yield return iterator;
        List<MStageVEntity> entities = iterator.Current as List<MStageVEntity>;

        // The list is handed back as the final Current for the caller; this method does not assign
        // it to the stage cache.
        yield return entities;
    }

    public IEnumerator loadEventMapAsync()
    {
        IEnumerator iterator = POSTEntityAsync<MMapVEntity>("st/gml", new Dictionary<string, object>() { { "map_type", "1" } }, false);
        yield return iterator;

        // Event maps likewise come back only as the last yielded value.
        yield return iterator.Current as List<MMapVEntity>;
    }


    // ======================================================================
    // Async-related Methods

    public List<MMapVEntity> getMapList()
    {
        BaseVEntity<MMapVEntity>.load();
        return BaseVEntity<MMapVEntity>.s_DataList;
    }


    public List<MStageVEntity> getStageList()
    {
        BaseVEntity<MStageVEntity>.load();
        return BaseVEntity<MStageVEntity>.s_DataList;
    }

    public List<TUserStageVEntity> getUserStageList()
    {
        BaseVEntity<TUserStageVEntity>.load();
        return BaseVEntity<TUserStageVEntity>.s_DataList;
    }

    public List<TUserStageVEntity> getUserStageList(int iAreaId)
    {
        List<MStageVEntity> stages = getStageList();
        List<TUserStageVEntity> userStages = getUserStageList();
        // Inner join on stage_id: user stages with no master stage are dropped, and a master id
        // listed twice repeats the user stage.
        List<TUserStageVEntity> results = (from userStage in userStages
                                          join stage in stages on userStage.stage_id equals stage.stage_id
                                          where stage.area_id == iAreaId
                                          select userStage).ToList();
        return results;
    }

    public List<MStageVEntity> getMapStageList(int iMapId)
    {
        List<MStageVEntity> stages = getStageList();
        // Filters the cached master stages by map; throws if the stage cache holds no list.
        return stages.Where(arg => arg.map_id == iMapId).ToList();
    }

    public MMapVEntity getAreaMap(int iAreaId)
    {
        List<MStageVEntity> stageList = getStageList();
        // Expects at least one stage in the area; with none, FirstOrDefault gives null and reading
        // map_id throws. The map lookup itself returns null when no map matches.
        int map_id = stageList.Where(arg => arg.area_id.Equals(iAreaId)).FirstOrDefault().map_id;
        List<MMapVEntity> mapList = getMapList();
        return mapList.Where(arg => arg.map_id.Equals(map_id)).FirstOrDefault();
    }

    public List<MMapVEntity> getSelectableMapList()
    {
        // Example: user records for stages in maps 1 and 3 give just those two maps, each once
        // even if many of its stages have records.
        List<int> areaMapIds = getSelectableStageList().Select(arg => arg.map_id).ToList();
        List<MMapVEntity> mapEntities = getMapList();
        return mapEntities.Where(arg => areaMapIds.Contains(arg.map_id)).ToList();
    }

    public List<MStageVEntity> getSelectableStageList()
    {
        // A stage counts as selectable when the user stage list has any record for its id; the
        // Contains check is linear for each stage.
        List<int> userStageIDs = getUserStageList().Select(arg => arg.stage_id).ToList();
        List<MStageVEntity> stageEntities = getStageList();
        return stageEntities.Where(arg => userStageIDs.Contains(arg.stage_id)).ToList();
    }

    public List<TUserAreaVEntity> getAreaList()
    {
        BaseVEntity<TUserAreaVEntity>.load();
        return BaseVEntity<TUserAreaVEntity>.s_DataList;
    }

    public TUserAreaVEntity getArea(int iAreaId)
    {
        // Returns null when the user has no area with that id.
        return getAreaList().Where(arg => arg.area_id == iAreaId).FirstOrDefault();
    }

    public List<TUserItemBoostVEntity> getUserBoostList()
    {
        BaseVEntity<TUserItemBoostVEntity>.load();
        return BaseVEntity<TUserItemBoostVEntity>.s_DataList;
    }

    public List<TUserItemBoostVEntity> getSelectedBoostList()
    {
        BaseVEntity<TUserItemBoostVEntity>.load();
        List<TUserItemBoostVEntity> list = BaseVEntity<TUserItemBoostVEntity>.s_DataList;
        // A missing cache gives null, while a list with no selected boosts gives an empty list.
        if (list == null)
        {
            return null;
        }
        // Only entries whose boost_selected_type is "1" count as selected.
        return list.Where(arg => arg.boost_selected_type.Equals("1")).ToList();
    }

    public Dictionary<string, TUserItemBoostVEntity> getUserBoostDict()
    {
        BaseVEntity<TUserItemBoostVEntity>.load();
        if (BaseVEntity<TUserItemBoostVEntity>.s_DataList == null)
        {
            return null;
        }
        // Keyed by item_cd; two entries with the same code make ToDictionary throw.
        return BaseVEntity<TUserItemBoostVEntity>.s_DataList.ToDictionary(arg => arg.item_cd);
    }

    public IEnumerator updateSelectedBoostAsync(string[] iBoostCds)
    {
        // String manipulation for getting JSON array with a series of hashes.
        List<string> codeList = new List<string>();
        foreach (var elem in iBoostCds)
        {
            // Example: {"a","b"} becomes [ { "item_cd":"a" },{ "item_cd":"b" } ], and an empty
            // array sends "[  ]".
            string code = string.Format("{{ \"item_cd\":\"{0:G}\" }}", elem);
            codeList.Add(code);
        }
        string joined = string.Format("[ {0} ]", string.Join(",", codeList.ToArray()));

        var iterator = POSTAsync("it/ssbi", new Dictionary<string, object>() { { "boost_selected_cd_list", joined } });
        // The reply is not parsed or cached here; it is left as the iterator's Current.
        yield return iterator;
    }
    /// <summary>
    ///     アリーナGG放流
    /// </summary>
    public IEnumerator unlockAreaGGAsync()
    {
        var iterator = POSTAsync("st/sarm");
        yield return iterator;

        Dictionary<string, object> data = (Dictionary<string, object>)Json.Deserialize(iterator.Current.ToString());
        // return_cd is compared as text, so a numeric 0 and the string "0" both pass.
        if (data["return_cd"].ToString().Equals("0"))
        {
            TUserVEntity userEntity = deserializeToEntity<TUserVEntity>(data[BaseVEntity<TUserVEntity>.s_SaveKey]);
            if (userEntity == null)
            {
                Debug.LogError("User data not returned.");
            }
            else
            {
                // A fresh UserDataCtrl is made just to write the user back.
                UserDataCtrl userDataCtrl = new UserDataCtrl();
                userDataCtrl.replaceUser(userEntity);
            }
        }
        else
        {
            Debug.LogError("Failed.");
        }
        // The raw return_cd object is the final yielded value, whichever branch ran.
        yield return data["return_cd"];
    }

    /// <summary>
    ///     アリーナFP放流
    /// </summary>
    public IEnumerator unlockAreaFPAsync()
    {
        var iterator = POSTAsync("st/sarfs");
        yield return iterator;

        Dictionary<string, object> data = (Dictionary<string, object>)Json.Deserialize(iterator.Current.ToString());
        // Follows the same flow as unlockAreaGGAsync, except that a non-zero code is not logged.
        if (data["return_cd"].ToString().Equals("0"))
        {
            TUserVEntity userEntity = deserializeToEntity<TUserVEntity>(data[BaseVEntity<TUserVEntity>.s_SaveKey]);
            if (userEntity == null)
            {
                Debug.LogError("User data not returned.");
            }
            else
            {
                UserDataCtrl userDataCtrl = new UserDataCtrl();
                userDataCtrl.replaceUser(userEntity);
            }
        }
        yield return data["return_cd"];
    }
}
