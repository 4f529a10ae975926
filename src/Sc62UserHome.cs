/*
 * User home scene with no behavior of its own beyond passing each lifecycle call to SceneBase.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// [Scene] ユーザホーム画面
/// </summary>
public class Sc62UserHome : SceneBase {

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
}
