/// <summary>
/// 指定の条件を満たしているかどうかを判定する. 
/// </summary>
/// <returns>条件を満たしている場合 <c>true</c>; otherwise, <c>false</c>.</returns>
public delegate bool ActiveCondition();

/// <summary>
/// 現在の移動速度を取得する.
/// </summary>
/// <returns>The move speed.</returns>
public delegate float GetMoveSpeed();

/// <summary>
/// 現在の<see cref="PlayState"/>を取得する.
/// </summary>
/// <returns>The play state.</returns>
public delegate PlayState GetPlayState();

/// <summary>ゴールの条件を満たしているかを判断するインターフェイス</summary>
public delegate bool GoalCondition();

/// <summary>梯子をヒットしたときの動作インターフェイス</summary>
public delegate void HitLadderAction(LadderElement iLadder);

/// <summary>上矢印を表示する判定処理</summary>
public delegate bool MoveLadderCondition(LadderElement iLadder);

/// <summary>
/// 被ダメージの際の処理.
/// </summary>
/// <param name="iDamage">I damage.</param>
public delegate void OnDamaged(float iDamage);

/// <summary>
/// ドロップアイテムを取得する際の処理.
/// </summary>
/// <param name="iDropItem">I drop item.</param>
public delegate void OnGetDropItem(DropItemCtrl iDropItem);

/// <summary>
/// スコアアイテムの取得時の処理.
/// </summary>
/// <param name="iPointItem">I point item.</param>
public delegate void OnGetScoreItem(ScoreItemCtrl iPointItem);

/// <summary>ステージアイテム取得時の処理. </summary>
public delegate void OnGetStageItem(StageItemBase iStageItem);

/// <summary>落とし穴に当たった際の処理.イベントに登録して使用する</summary>
public delegate void OnHitPitfalls(PitfallsCtrl iPitfalls);

/// <summary>
/// ポータルにヒットしたときの場合に呼ばれるコールバック
/// </summary>
/// <param name="iPortal">I portal.</param>
public delegate void OnHitPortal(PortalCtrl iPortal);

/// <summary>
/// スプリングにヒットした際の処理.
/// </summary>
/// <param name="iSpring">I spring.</param>
public delegate void OnHitSpring(SpringCtrl iSpring);

/// <summary>
/// プレイ状態.
/// </summary>
public enum PlayState {

	/// <summary>オープニング.</summary>
	Opening = 0,

	/// <summary>プレイ.</summary>
	Play,

	/// <summary>一時停止状態.</summary>
	Pause,

	/// <summary>ゲーム終了.</summary>
	Finished,
}
