/*
 * Serves the tutorial master data and sends tutorial-progress logs. The first constructed instance
 * loads the master list into a static cache. The getters read that cache, and sendTutorialLogAsync
 * refreshes the stored user record from the server reply.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VALVINOR;
using BR.MiniJSON;
using UnityEngine;

/// <summary>
/// チュートリアルデータコントローラ
/// </summary>
public class TutorialDataCtrl : DataCtrl
{
  /// <summary>
  /// This flag is shared by all instances, so the master list is loaded at most once per run.
  /// </summary>
  private static bool wasInitialized = false;

  public TutorialDataCtrl()
  {
    // Later constructions skip the reload. The getters rely on this, because they read s_DataList
    // without loading it themselves.
    if (wasInitialized) { return; }
    MTutorialVEntity.load();
    wasInitialized = true;
  }

  public IEnumerator sendTutorialLogAsync(string iTutorialCd)
  {
    var iterator = POSTAsync( "log/stl", new Dictionary<string, object>{
      { "tutorial_cd", iTutorialCd }
    });
    yield return iterator;
    var data = Json.Deserialize( iterator.Current.ToString() ) as Dictionary<string, object>;

    // The user entry is deserialized only if the reply is a JSON object with that key. If no user
    // comes back, an error is logged and the stored user is kept.
    var user = deserializeToEntity<TUserVEntity>( data[TUserVEntity.s_SaveKey] );
    if ( user == null ) { Debug.LogError("User data not returned."); }
    else { new UserDataCtrl().replaceUser(user); }
  }

  public List<MTutorialVEntity> getTutorials()
  {
    // The list order is the tutorial order that getNextTutorialCd follows.
    return MTutorialVEntity.s_DataList;
  }

  public MTutorialVEntity getTutorial(string iTutorialCd)
  {
    // Returns null when no entry has a matching tutorial_cd.
    return getTutorials().Where(arg => arg.tutorial_cd.Equals(iTutorialCd)).FirstOrDefault();
  }

  public List<string> getTutorialCds()
  {
    return getTutorials().Select(arg => arg.tutorial_cd).ToList();
  }

  /// <summary>
  /// 引数に指定したチュートリアルCD の次のチュートリアルCDを取得する
  /// </summary>
  /// <param name="iCurrentTutorialCd"></param>
  /// <returns></returns>
  public string getNextTutorialCd(string iCurrentTutorialCd)
  {
    var aList = getTutorials();
    if ( string.IsNullOrEmpty(iCurrentTutorialCd) )
    {
      // A null or empty current code means no tutorial has been done yet, so the first entry's
      // code is returned.
      return aList.FirstOrDefault().tutorial_cd;
    }
    // The loop stops before the last index, so i+1 always stays in range. For the list A, B, C:
    // "B" gives "C", while "C" and any unknown code fall through.
    for (int i=0 ; i < aList.Count-1 ;i++)
    {
      if ( aList[i].tutorial_cd.Equals(iCurrentTutorialCd) )
      {
        return aList[i+1].tutorial_cd;
      }
    }
    return string.Empty;
  }
}
