/*
 * Decoration scene that only passes its lifecycle calls to SceneBase. Its button changes to the
 * photo scene, whose build index is looked up by name.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// [Scene]料理飾り付けシーン
/// </summary>
public class Sc40Decoration : SceneBase {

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

	/// <summary>フォトシーンへボタン</summary>
	public void onClickBtnToPicShot() {
		AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc41PicShot")._index);
	}

}
