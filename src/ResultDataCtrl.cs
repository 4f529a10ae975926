/*
 * Sends a finished stage's result to the server and turns the reply into a StageResultData.
 * sendResultDataAsync hand-builds two JSON array strings from the bag and boost dictionaries, then
 * posts them with the stage fields. It then reads the stage, user, counts and optional lists out
 * of the reply. The result is the iterator's last yielded value, so the caller must run it to the
 * end and read Current.
 */
using System.Collections;
using System.Collections.Generic;
using BR.MiniJSON;
using UnityEngine;
using System;
using System.Linq;

public class ResultDataCtrl : DataCtrl
{
    public ResultDataCtrl()
    {
    }

    public IEnumerator sendResultDataAsync(string iStageResultCd, int iStageId, int iStageScore, int iLimitNum,
                                               Dictionary<string, int> iGunnyBags, string iTreasureboxCd,
                                               Dictionary<string,int> iBoostUseList)
    {
        // String manipulation for getting JSON array with a series of hashes.
        List<string> gunnyBagsCodeList = new List<string>();
        foreach (KeyValuePair<string, int> elem in iGunnyBags)
        {
            // Example: a bag entry "B1" with 3 becomes { "gunny_bug_cd":"B1", "gunny_bug_num":3 };
            // the key is placed between the quotes as given.
            string code = string.Format("{{ \"gunny_bug_cd\":\"{0:G}\", \"gunny_bug_num\":{1:0} }}", elem.Key, elem.Value);
            gunnyBagsCodeList.Add(code);
        }
        // An empty dictionary still gives "[  ]", so the field is always sent as an array string.
        string gunnyBagsJoined = string.Format("[ {0} ]", string.Join(",", gunnyBagsCodeList.ToArray()));

        // String manipulation for getting JSON array with a series of hashes.
        List<string> boostUseCodeList = new List<string>();
        foreach (KeyValuePair<string,int> elem in iBoostUseList)
        {
            // Same shape as the bag entries, using item_cd and item_num for each boost used.
            string code = string.Format("{{ \"item_cd\":\"{0:G}\", \"item_num\":{1:0} }}",elem.Key,elem.Value);
            boostUseCodeList.Add(code);
        }
        string boostUseJoined = string.Format("[ {0} ]", string.Join(",", boostUseCodeList.ToArray()));

        // The two arrays travel as string values inside the form, not as nested objects.
        IEnumerator iterator = POSTAsync("st/ssr", new Dictionary<string, object>() { { "stage_result_cd", iStageResultCd }, { "stage_id", iStageId }, { "stage_score", iStageScore }, { "limit_num", iLimitNum }, { "gunny_bag", gunnyBagsJoined }, { "treasurebox_cd", iTreasureboxCd }, { "boost_use_list", boostUseJoined } });
        yield return iterator;

        Dictionary<string, object> deserialized = (Dictionary<string, object>)Json.Deserialize(iterator.Current.ToString());

        MStageVEntity stage = deserializeToEntity<MStageVEntity>(deserialized[BaseVEntity<MStageVEntity>.s_SaveKey]);
        // These numbers are read through ToString and int.Parse, so each key must be present with
        // integer text or this step throws.
        int stageStarNum = int.Parse(deserialized["StageStarNum"].ToString());
        int stageCoin = int.Parse(deserialized["StageCoin"].ToString());
        int bonusScore = int.Parse(deserialized["BonusScore"].ToString());
        TUserVEntity user = deserializeToEntity<TUserVEntity>(deserialized[BaseVEntity<TUserVEntity>.s_SaveKey]);
        string releaseType = deserialized["ReleaseType"].ToString();
        List<TUserIngredientsVEntity> ingredients = new List<TUserIngredientsVEntity>();
        // The key must exist in the reply; a null value gives a null list, which the result keeps
        // distinct from an empty one.
        if (deserialized[BaseVEntity<TUserIngredientsVEntity>.s_SaveKey] != null)
        {
            foreach (object elem in (List<object>)deserialized[BaseVEntity<TUserIngredientsVEntity>.s_SaveKey])
            {
                ingredients.Add(deserializeToEntity<TUserIngredientsVEntity>(elem));
            }
        }
        else
        {
            ingredients = null;
        }

        List<TUserIncentiveVEntity> incentives = new List<TUserIncentiveVEntity>();
        if (deserialized[BaseVEntity<TUserIncentiveVEntity>.s_SaveKey] != null)
        {
            foreach (object elem in (List<object>)deserialized[BaseVEntity<TUserIncentiveVEntity>.s_SaveKey])
            {
                incentives.Add(deserializeToEntity<TUserIncentiveVEntity>(elem));
            }
        }
        else
        {
            incentives = null;
        }
        // The treasure box code and gunny bags passed in are returned as given, not taken from the
        // reply.
        yield return new StageResultData(stage, stageStarNum, stageCoin, bonusScore, iTreasureboxCd, user, releaseType, iGunnyBags, ingredients, incentives);
    }

}
