/*
 * Shows the result of a cooking run. On initialization it picks a background sprite from the
 * cooking type stored in RecipeData, asks UserRecipeDataCtrl to execute the cooking, and passes
 * the returned incentive data to RecipeDetailCtrl. It records a tutorial step when a tutorial is
 * running. The data arrives through the setDataList callback, which fills m_CGIEDataList and
 * m_IncentiveType before setRecipeObjet reads them. Two buttons leave for the decoration or
 * cooking scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

using VALVINOR;
using VALVINOR.SoundManagement;

/// <summary>
/// [Scene]料理結果シーン
/// </summary>
public class Sc31CockingResult : SceneBase {

	#region Enum
	public enum CockingType {
		N,
		CR,
		CSR,
		TR,
		TSR
	}
	#endregion

	#region Variable
	/// <summary>調理タイプ</summary>
	public CockingType _cockingType;

    [Header("HeaderCtrl")]
    public bool checkFooter;

	[Header("Animator")]
	[SerializeField]private Animator m_animator;

	/// <summary>ユーザアバターデータCtrl</summary>
    [Header("UserAvatarDataCtrl")]
	private UserAvatarDataCtrl m_avatarDataCtrl;
	/// <summary>ユーザレシピデータ</summary>
    [Header("UserRecipeDataCtrl")]
	private UserRecipeDataCtrl m_recipeDataCtrl;

	/// <summary>
	/// Incentive record delivered by setDataList. It is set to null at initialization so a record
	/// from an earlier run is not reused.
	/// </summary>
	private TCookingIncentiveVEntity m_CGIEDataList;

	private string m_IncentiveType;

	/// <summary>レシピ詳細Ctrl</summary>
    [Header("RecipeDetailCtrl")]
    public RecipeDetailCtrl m_recipeDetailCtrl;

    /// <summary>タイプ背景</summary>
    [Header("RecipeTypeBG")]
    [SerializeField]private Image m_recipeBG;
    [SerializeField] private Sprite[] m_recipeTypeBG;
	#endregion

	#region MonoBehaviour function
	protected override void Awake () {
		base.Awake();
	}

	protected override void Start () {
		base.Start();
	}
	#endregion

	protected override IEnumerator onInitialize () {
		yield return base.onInitialize();

		m_recipeDataCtrl = UserRecipeDataCtrl.Instance;
		m_CGIEDataList = null;

		setRecipeBG();

		RecipeData.Instance.recipeflg = true;
		/// 各データ作成
		yield return StartCoroutine(setRecipeObjet());
	}

	///<summary> BGM再生</summary>
	protected override void playBGM() {
		SoundManager.GetInstance().stopBGM();
		SoundManager.GetInstance().playJingle(ResourcePath.audio._jingle._resultCook);
	}

	protected override IEnumerator onTerminate () {
		return base.onTerminate();
	}
	#region private Function
	/// <summary>
	/// レシピの背景を変更
	/// </summary>
	private void setRecipeBG() {
		Sprite backGround = null;
		// The stored type string must match a member name exactly, because Enum.Parse is
		// case-sensitive here and throws ArgumentException otherwise. For example, "TSR" selects
		// the third sprite, so m_recipeTypeBG needs at least three entries.
		switch((CockingType)Enum.Parse(typeof(CockingType),RecipeData.Instance.cockingType)) {
		    case CockingType.N:
			    backGround = m_recipeTypeBG[0];
    			break;
		    case CockingType.CR:
		    case CockingType.TR:
			    backGround = m_recipeTypeBG[1];
			    break;
		    case CockingType.CSR:
		    case CockingType.TSR:
			    backGround = m_recipeTypeBG[2];
			    break;
		}
		m_recipeBG.sprite = backGround;
	}

	/// <summary>
	/// 全てのデータの作成指示
	/// </summary>
	/// <returns></returns>
	private IEnumerator setRecipeObjet() {

		if(m_CGIEDataList != null) {
			m_CGIEDataList = null;
		}

		// setDataList must have run before this coroutine ends, because the next call reads its
		// fields from m_CGIEDataList.
		yield return StartCoroutine(m_recipeDataCtrl.setExecCooking(
			RecipeData.Instance.recipeCD,
			RecipeData.Instance.cockingType,
			RecipeData.Instance.lackType,
			setDataList));

		yield return StartCoroutine(m_recipeDetailCtrl.setExecCookingList(
			m_IncentiveType,
			m_CGIEDataList.incentive_cd,
			m_CGIEDataList.incentive_name,
			m_CGIEDataList.incentive_description,
			m_CGIEDataList.avatar_skill_name));

		// The tutorial step is saved only after the cooking data has been executed and shown.
		if(SceneCtrl.GetInstance()._isTutorial){
			yield return SceneCtrl.GetInstance()._tutorial.saveCurrentTutorialCdAsync("TT210");
		}
		yield return null;
	}

	private void setDataList(TCookingIncentiveVEntity iREISList, string iIncentiveType, string iNewFlg) {
		m_CGIEDataList = iREISList;
		m_IncentiveType = iIncentiveType;
		// Only the exact string "1" marks the result as new; "0" or any other value clears it.
		m_recipeDetailCtrl.setNewFlg(iNewFlg.Equals("1"));
	}
	#endregion

	/// <summary>料理飾り付けシーンへボタン</summary>
	public void onClickBtnToDecoration() {
		// Scene changes look up the build index by scene name.
		AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc40Decoration")._index);
	}

	/// <summary>料理へボタン</summary>
	public void onClickBtnToCocking() {
		AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc30Cocking")._index);
	}
}
