/*
 * Ranking scene that only passes its lifecycle calls to SceneBase. Its button changes to the user
 * home scene, whose build index is looked up by name.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// [Scene]ランキングシーン
/// </summary>
public class Sc61Ranking : SceneBase {

	#region MonoBehaviour function
	protected override void Awake () {
		base.Awake();
	}

	protected override void Start () {
		base.Start();
	}
	#endregion

	protected override IEnumerator onInitialize () {
		return base.onInitialize();
	}

	protected override IEnumerator onTerminate () {
		return base.onTerminate();
	}
	
	/// <summary>ユーザホーム画面へボタン</summary>
	public void onClickBtnToUserHome() {
		AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc62UserHome")._index);
	}
}
