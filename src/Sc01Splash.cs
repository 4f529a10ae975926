/*
 * Runs the splash step. After the base scene setup, it clears the scene-change flag and resets the
 * title login state and sound. It then refreshes the shared UI, waits three seconds and moves to
 * the Sc02Attention scene.
 */
using System.Collections;
using UnityEngine;

public class Sc01Splash : SceneBase
{
	public Sc01Splash() { }

	/// 機種依存初期化処理
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
	}

	/// 継承初期化実装メソッド
	protected override IEnumerator onInitialize()
	{

		//シーン遷移中は戻さない
		SceneCtrl.Instance._processingFlag = false;

		yield return base.onInitialize();

		Sc03Title.Instance.resetLogIn();

		//音コンポ対応
		Sc03Title.Instance.settingSound();

		// エラーではない場合はフェードアウトを実行
		// 共通UIの更新モーダルフラグ確認用に一度falseにする
		SceneCtrl.Instance._sharedUI.setEnable(false);
		SceneCtrl.Instance._sharedUI.setEnable(true);

		// Started by name, so this string must match the method name below or the timer never
		// runs.
		StartCoroutine("NextToAttention");
	}

	/// 継承終了実装メソッド
	protected override IEnumerator onTerminate()
	{
		return base.onTerminate();
	}

	/// 3秒待機
	private IEnumerator NextToAttention()
	{
		yield return new WaitForSeconds(3f);
		AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc02Attention")._index);
	}

}
