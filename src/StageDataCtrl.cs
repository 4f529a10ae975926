/*
 * Fetches stage definitions and continue results from the server, and updates locally stored stage
 * clear records, boost counts and avatar data. The server methods are coroutines that yield the
 * inherited POSTAsync iterator and then read its Current as JSON text. getStageConditionPairAsync
 * and getDeserializedStageDataAsync post the same request; their final yielded value differs, a
 * built StageData in one and the raw dictionary in the other. The synchronous methods call each
 * entity's static load, edit its s_DataList and save, and several hand boost lookups to
 * SelectStageDataCtrl.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using VALVINOR;
using UnityEngine;
using UnityEngine.Events;

public class StageDataCtrl : DataCtrl
{
    public IEnumerator loadAsync()
    {
        // Passes the entity type and a null parameter set to the inherited POSTEntityAsync, which
        // handles the response.
        yield return POSTEntityAsync<TUserItemBoostVEntity>("it/guibl", null);
    }

    //IEnumeratorでStageDataを返すGetter
    public IEnumerator getStageConditionPairAsync(int iStageId)
    {
        IEnumerator iterator = POSTAsync("st/gs", new Dictionary<string, object> { { "stage_id", iStageId } });
        // The request iterator is yielded first so it completes; the caller then takes the
        // StageData from the last value this enumerator yields.
        yield return iterator;
        Dictionary<string, object> deserialized = (Dictionary<string, object>)BR.MiniJSON.Json.Deserialize(iterator.Current.ToString());

        // The stage itself is one object under its save key; each of the other keys holds a list
        // that is converted element by element.
        MStageVEntity stageEntity = deserializeToEntity<MStageVEntity>(deserialized[MStageVEntity.s_SaveKey]);

        List<MStageConditionVEntity> conditions = new List<MStageConditionVEntity>();
        foreach (object data in (List<object>)deserialized[MStageConditionVEntity.s_SaveKey])
        {
            conditions.Add(deserializeToEntity<MStageConditionVEntity>(data));
        }

        List<MStageLadderSwitchVEntity> ladders = new List<MStageLadderSwitchVEntity>();
        foreach (object data in (List<object>)deserialized[MStageLadderSwitchVEntity.s_SaveKey])
        {
            ladders.Add(deserializeToEntity<MStageLadderSwitchVEntity>(data));
        }

        List<MEnemyVEntity> enemies = new List<MEnemyVEntity>();
        foreach (object data in (List<object>)deserialized[MEnemyVEntity.s_SaveKey])
        {
            enemies.Add(deserializeToEntity<MEnemyVEntity>(data));
        }

        List<MEnemySwitchVEntity> enemySwitches = new List<MEnemySwitchVEntity>();
        foreach (object data in (List<object>)deserialized[MEnemySwitchVEntity.s_SaveKey])
        {
            enemySwitches.Add(deserializeToEntity<MEnemySwitchVEntity>(data));
        }

        List<MObstacleButtonVEntity> obstacleButtons = new List<MObstacleButtonVEntity>();
        foreach (object data in (List<object>)deserialized[MObstacleButtonVEntity.s_SaveKey])
        {
            obstacleButtons.Add(deserializeToEntity<MObstacleButtonVEntity>(data));
        }

        List<MRandLadderButtonVEntity> ladderButtons = new List<MRandLadderButtonVEntity>();
        foreach (object data in (List<object>)deserialized[MRandLadderButtonVEntity.s_SaveKey])
        {
            ladderButtons.Add(deserializeToEntity<MRandLadderButtonVEntity>(data));
        }

        // Yielding the built object makes it the final Current of this enumerator, which is how
        // the stage data reaches the caller.
        yield return new StageData(stageEntity, conditions, ladders, enemies, enemySwitches, obstacleButtons, ladderButtons);

    }

    public IEnumerator getDeserializedStageDataAsync(int iStageId)
    {
        IEnumerator iterator = POSTAsync("st/gs", new Dictionary<string, object> { { "stage_id", iStageId } });
        yield return iterator;
        // Yields the whole response as a dictionary, for callers that read keys themselves.
        yield return (Dictionary<string, object>)BR.MiniJSON.Json.Deserialize(iterator.Current.ToString());
    }

    //こんてぃぬーするときに呼ばれる
    public IEnumerator continueStageAsync(int iStageId, UnityAction iOnReturnedError)
    {
        IEnumerator iterator = POSTAsync("st/sc", new Dictionary<string, object> { { "stage_id", iStageId } });
        yield return iterator;
        // On an error response the optional callback runs and the user record is left unchanged.
        if (isReturnedError(iterator.Current.ToString()))
        {
            if (iOnReturnedError != null)
            {
                iOnReturnedError();
            }
            yield break;
        }
        Dictionary<string, object> deserialized = (Dictionary<string, object>)BR.MiniJSON.Json.Deserialize(iterator.Current.ToString());

        TUserVEntity nUser = deserializeToEntity<TUserVEntity>(deserialized[TUserVEntity.s_SaveKey]);

        // On success the local user record is replaced with the one in the response.
        new UserDataCtrl().replaceUser(nUser);
    }

    //ステージが終了した時に呼ばれる
    public void updateClearStage(int iStageID, int iScore)
    {
        TUserStageVEntity.load();
        MStageVEntity.load();

        TUserStageVEntity e = TUserStageVEntity.s_DataList.Where(arg => arg.stage_id == iStageID).FirstOrDefault();
        MStageVEntity r = MStageVEntity.s_DataList.Where(arg => arg.stage_id == iStageID).FirstOrDefault();

        // A first clear creates a new record. A repeat clear removes the old record so that
        // addData below does not leave two entries for the same stage.
        if (e == null)
        {
            e = ScriptableObject.CreateInstance<TUserStageVEntity>();
            e.stage_id = iStageID;
        }
        else
        {
            TUserStageVEntity.removeData(e);
        }

        // The new score overwrites the stored one even if it is lower. Stars follow the stage
        // thresholds, checked from highest down: with thresholds 100, 200 and 300, a score of 250
        // gives 2 stars and 50 gives 0.
        e.clear_score = iScore;
        if (iScore >= r.stage_score3)
        {
            e.clear_star_num = 3;
        }
        else if (iScore >= r.stage_score2)
        {
            e.clear_star_num = 2;
        }
        else if (iScore >= r.stage_score1)
        {
            e.clear_star_num = 1;
        }
        else
        {
            e.clear_star_num = 0;
        }

        TUserStageVEntity.addData(e);
        TUserStageVEntity.save();
    }

    public void updateUserBoostAmount(string iBoostCd, int iAmount)
    {
        // The boost record is removed and added back with the new count, which moves it to the end
        // of the list before the list is saved.
        List<TUserItemBoostVEntity> userBoosts = new SelectStageDataCtrl().getUserBoostList();
        TUserItemBoostVEntity userBoost = userBoosts.Where(arg => arg.item_cd.Equals(iBoostCd)).FirstOrDefault();
        if (userBoost == null)
        {
            Debug.LogError("Error! : Have no boosts '" + iBoostCd + "'.");
            return;
        }

        userBoosts.Remove(userBoost);
        userBoost.item_num = iAmount;
        userBoosts.Add(userBoost);

        TUserItemBoostVEntity.s_DataList = userBoosts;
        TUserItemBoostVEntity.save();
    }

    public List<TUserItemBoostVEntity> _getSelectedBoostList()
    {
        return new SelectStageDataCtrl().getSelectedBoostList();
    }

    //TUserItemBoostVEntityに対しItemNumを上書きした物を返す
    public Dictionary<TUserItemBoostVEntity, int> getSelectedBoostList()
    {
        SelectStageDataCtrl ctrl = new SelectStageDataCtrl();
        List<TUserItemBoostVEntity> selectedItems = ctrl.getSelectedBoostList();
        Dictionary<string, TUserItemBoostVEntity> userBoosts = ctrl.getUserBoostDict();
        // Returns null when nothing is selected. Otherwise, each selected item that the user also
        // owns (matched by item_cd) maps to the item_num of the selected entry, not of the owned
        // one.
        if (selectedItems == null) { return null; }
        return
            selectedItems.Where(
                arg =>
                    userBoosts.ContainsKey(arg.item_cd)
                ).ToDictionary(
                    arg => arg,
                    arg => arg.item_num
                );
    }


    public TUserAvatarListVEntity getEquippedAvatar()
    {
        TUserVEntity.load();
        TUserAvatarListVEntity.load();

        // Picks the avatar list entry whose avatar_cd equals the first stored user's avatar_cd;
        // the result is null when no entry matches.
        TUserAvatarListVEntity equppedAvatar = TUserAvatarListVEntity
        .s_DataList
        .Where(
            ma => ma.avatar_cd ==
                TUserVEntity
                .s_DataList.Select(u => u.avatar_cd)
                .FirstOrDefault())
                .FirstOrDefault();
        return equppedAvatar;
    }

}
