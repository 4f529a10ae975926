/*
 * Photo scene that hides its return button on wake and shows it three seconds after Start. The
 * button then changes to the decoration scene.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// [Scene]料理飾り付け画像作成シーン
/// </summary>
public class Sc41PicShot : SceneBase {
	[SerializeField]
	private GameObject _button;

	#region MonoBehaviour function
	protected override void Awake () {
		base.Awake();
		// GameObject.Find only finds active objects, so the button must be active in the scene
		// when Awake runs. The result replaces any serialized reference.
		_button = GameObject.Find("BtnToDecoration");
		_button.SetActive (false);
	}

	protected override void Start () {
		base.Start();
		StartCoroutine ("NextToDecoration");
	}
	#endregion

	protected override IEnumerator onInitialize () {
		return base.onInitialize();
	}

	protected override IEnumerator onTerminate () {
		return base.onTerminate();
	}
	IEnumerator NextToDecoration () {
		yield return new WaitForSeconds (3.0f);
		_button.SetActive (true);
	}
	/// <summary>料理飾り付けシーンへボタン</summary>
	public void onClickBtnToDecoration() {
		AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc40Decoration")._index);
	}
}
