/*
 * Settings panel that binds sliders to the static tuning values in StageInfo and lets the user
 * change the player's avatar code. load copies StageInfo into each slider and its label, and
 * registers onValueChanged handlers that write slider moves straight back to StageInfo. Each
 * long-press reseter restores one value to its StageInfo default and calls load again, while Reset
 * restores every value through StageInfo.reset. Game time is frozen with Time.timeScale for as
 * long as the panel is enabled.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// ステージ設定UI.
/// </summary>
public class UIStageConfigCtrl : MonoBehaviour
{
	// フィールド:------------------------------------------------.

	[Header("Avatar CD")]
	public  UnityEngine.UI.InputField	_avatarCdInputField	= null;		// アバターCD.
	/// <summary>
	/// Pressing it applies the text in _avatarCdInputField; see the handler in Start.
	/// </summary>
	public  UnityEngine.UI.Button		_avatarCdDoneButton	= null;		// アバターCD.

	[Header("Player Speed")]
	public  Slider						_playerSpeedSlider	= null;		// プレイヤーの移動速度.
	public  Text						_playerSpeedValue	= null;		// プレイヤーの移動速度.
	public  LongPressButton				_playerSpeedReseter	= null;		// プレイヤーの移動速度リセット.

	[Header("Enemy Speed")]
	public  Slider						_enemySpeedSlider	= null;		// エネミーの移動速度.
	public  Text						_enemySpeedValue	= null;		// エネミーの移動速度.
	public  LongPressButton				_enemySpeedReseter	= null;		// エネミーの移動速度リセット.

	[Header("Camera Height")]
	public  Slider						_cameraHeightSlider	= null;		// カメラの高さ.
	public  Text						_cameraHeightValue	= null;		// カメラの高さ.
	public  LongPressButton				_cameraHeightReseter= null;		// カメラの高さリセット.

	[Header("Camera Zoom")]
	public  Slider						_cameraZoomSlider	= null;		// カメラのズーム.
	public  Text						_cameraZoomValue	= null;		// カメラのズーム.
	public  LongPressButton				_cameraZoomReseter	= null;		// カメラのズームリセット.

	[Header("Jump Power")]
	public  Slider						_jumpPowerSlider	= null;		// ジャンプパワー.
	public  Text						_jumpPowerValue		= null;		// ジャンプパワー.
	public  LongPressButton				_jumpPowerReseter	= null;		// ジャンプパワーリセット.

	[Header("Jump Time")]
	public  Slider						_jumpTimeSlider		= null;		// ジャンプ時間.
	public  Text						_jumpTimeValue		= null;		// ジャンプ時間.
	public  LongPressButton				_jumpTimeReseter	= null;		// ジャンプ時間リセット.

	[Header("Enable Player")]
	public  Slider						_enablePlayerSlider	= null;		// プレイヤーの有無.
	public  Text						_enablePlayerValue	= null;		// プレイヤーの有無.
	public  LongPressButton				_enablePlayerReseter= null;		// プレイヤーの有無リセット.

	[Header("Force Win")]
	public  Slider						_forceWinSlider		= null;		// 強制勝利.
	public  Text						_forceWinValue		= null;		// 強制勝利.
	public  LongPressButton				_forceWinReseter	= null;		// 強制勝利リセット.

	[Header("Force Win Level")]
	public  Slider						_forceWinLevelSlider		= null;		// 配牌の強さ.
	public  Text						_forceWinLevelValue			= null;		// 配牌の強さ.
	public  LongPressButton				_forceWinLevelReseter		= null;		// 配牌のリセット.

	// 関数:------------------------------------------------------.

	/// <summary>
	/// 初期化.
	/// </summary>
	private void Start()
	{
		// The code is applied only if it exactly matches an avatar_cd in the freshly loaded avatar
		// list; an unknown code does nothing and shows no message.
		this._avatarCdDoneButton.onClick.AddListener(() =>
		{

			TUserAvatarListVEntity.load();
			var list = TUserAvatarListVEntity.s_DataList;

			if( list.Select(arg => arg.avatar_cd).Contains(this._avatarCdInputField.text) == true){
				TUserVEntity user = new UserDataCtrl().getUser();	// ユーザーデータ.
				// The new code is stored through replaceUser first, and the running player's
				// avatar is then rebuilt separately by replaseAvatarAsync.
				user.avatar_cd = this._avatarCdInputField.text;
				new UserDataCtrl().replaceUser(user);
				// Runs as a coroutine on this component, so it stops if this GameObject is
				// deactivated or destroyed.
				StartCoroutine(this.replaseAvatarAsync());

			}
		});

		// 設定をロード.
		this.load();

		// リセット処理をバインド.
		this._playerSpeedReseter.onLongPress.AddListener(() =>
			{
				// Each reseter writes the default into StageInfo and then calls load, which copies
				// that value back into the slider and its label.
				StageInfo._playerSpeed = StageInfo._defaultPlayerSpeed;
				this.load();
			});

		this._enemySpeedReseter.onLongPress.AddListener(() =>
			{
				StageInfo._enemySpeed = StageInfo._defaultEnemySpeed;
				this.load();
			});

		this._cameraHeightReseter.onLongPress.AddListener(() =>
			{
				StageInfo._cameraHeight = StageInfo._defaultCameraHeight;
				this.load();
			});

		this._cameraZoomReseter.onLongPress.AddListener(() =>
			{
				StageInfo._cameraZoom = StageInfo._defaultCameraZoom;
				this.load();
			});

		this._jumpPowerReseter.onLongPress.AddListener(() =>
			{
				StageInfo._jumpPower = StageInfo._defaultJumpPower;
				this.load();
			});

		this._jumpTimeReseter.onLongPress.AddListener(() =>
			{
				StageInfo._jumpTime = StageInfo._defaultJumpTime;
				this.load();
			});

		this._enablePlayerReseter.onLongPress.AddListener(() =>
			{
				StageInfo._enablePlayer = StageInfo._defaultEnablePlayer;
				this.load();
			});

		this._forceWinReseter.onLongPress.AddListener(() =>
			{
				StageInfo._forceWin = StageInfo._defaultForceWin;
				this.load();
			});

		this._forceWinLevelReseter.onLongPress.AddListener(() =>
			{
				StageInfo._forceWinLevel = StageInfo._defaultForceWinLevel;
				this.load();
			});
	}


	/// <summary>
	/// 設定をロード.
	/// </summary>
	private void load()
	{

		// Refreshes the avatar field from the stored user, discarding any text that was typed but
		// not applied.
		this._avatarCdInputField.text = new UserDataCtrl().getUser().avatar_cd;

		// プレイヤーの移動速度.
		this._playerSpeedSlider.onValueChanged.AddListener((arg0) =>
			{
				// Labels show three decimals, e.g. 1.23456 is shown as 1.235.
				this._playerSpeedValue.text = arg0.ToString("0.000");
				StageInfo._playerSpeed = arg0;
			});
		// The handler already exists when the value is assigned, so it runs if the slider's value
		// actually changes. An equal value raises no event, which is why the label is written on
		// the next line. The slider clamps to its range, so a StageInfo value outside that range
		// can be replaced by the clamped one through the handler.
		this._playerSpeedSlider.value = StageInfo._playerSpeed;
		this._playerSpeedValue.text = StageInfo._playerSpeed.ToString("0.000");

		// エネミーの移動速度.
		this._enemySpeedSlider.onValueChanged.AddListener((arg0) =>
			{
				this._enemySpeedValue.text = arg0.ToString("0.000");
				StageInfo._enemySpeed = arg0;
			});
		this._enemySpeedSlider.value = StageInfo._enemySpeed;
		this._enemySpeedValue.text = StageInfo._enemySpeed.ToString("0.000");

		// カメラの高さ.
		this._cameraHeightSlider.onValueChanged.AddListener((arg0) =>
			{
				this._cameraHeightValue.text = arg0.ToString("0.000");
				StageInfo._cameraHeight = arg0;
			});
		this._cameraHeightSlider.value = StageInfo._cameraHeight;
		this._cameraHeightValue.text = StageInfo._cameraHeight.ToString("0.000");

		// ジャンプパワー.
		this._jumpPowerSlider.onValueChanged.AddListener((arg0) =>
			{
				this._jumpPowerValue.text = arg0.ToString("0.000");
				StageInfo._jumpPower = arg0;
			});
		this._jumpPowerSlider.value = StageInfo._jumpPower;
		this._jumpPowerValue.text = StageInfo._jumpPower.ToString("0.000");

		// ジャンプ時間.
		this._jumpTimeSlider.onValueChanged.AddListener((arg0) =>
			{
				this._jumpTimeValue.text = arg0.ToString("0.000");
				StageInfo._jumpTime = arg0;
			});
		this._jumpTimeSlider.value = StageInfo._jumpTime;
		this._jumpTimeValue.text = StageInfo._jumpTime.ToString("0.000");

		// カメラのズーム.
		this._cameraZoomSlider.onValueChanged.AddListener((arg0) =>
			{
				this._cameraZoomValue.text = arg0.ToString("0.000");
				StageInfo._cameraZoom = arg0;
			});
		this._cameraZoomSlider.value = StageInfo._cameraZoom;
		this._cameraZoomValue.text = StageInfo._cameraZoom.ToString("0.000");

		// プレイヤーの有無.
		this._enablePlayerSlider.onValueChanged.AddListener((arg0) =>
			{
				// The slider value is truncated to an int, and the label reads True only for
				// exactly 1: 0.9 gives 0 and False, while 1.0 gives 1 and True.
				this._enablePlayerValue.text = (((int)arg0)==1).ToString();
				StageInfo._enablePlayer = (int)arg0;
			});
		this._enablePlayerSlider.value = StageInfo._enablePlayer;
		this._enablePlayerValue.text = (StageInfo._enablePlayer==1).ToString();

		// 強制勝利.
		this._forceWinSlider.onValueChanged.AddListener((arg0) =>
			{
				this._forceWinValue.text = (((int)arg0)==1).ToString();
				StageInfo._forceWin = (int)arg0;
			});
		this._forceWinSlider.value = StageInfo._forceWin;
		this._forceWinValue.text = (StageInfo._forceWin==1).ToString();

		// 強制勝利レベル.
		this._forceWinLevelSlider.onValueChanged.AddListener((arg0) =>
			{
				// Unlike the two flags above, the level is rounded rather than truncated, so 1.6
				// becomes 2 where (int) would give 1.
				this._forceWinLevelValue.text = Mathf.RoundToInt(arg0).ToString();
				StageInfo._forceWinLevel = Mathf.RoundToInt(arg0);
			});
		this._forceWinLevelSlider.value = StageInfo._forceWinLevel;
		this._forceWinLevelValue.text = StageInfo._forceWinLevel.ToString();
	}

	/// <summary>
	/// 標準値に戻す.
	/// </summary>
	public void Reset()
	{
		// 値を戻す.
		StageInfo.reset();

		// プレイヤーの移動速度.
		this._playerSpeedSlider.value = StageInfo._playerSpeed;
		// Assigning slider values here raises the handlers registered in load whenever a value
		// changes, and they write the same value into StageInfo again; the avatar field is left
		// untouched.
		this._playerSpeedValue.text = StageInfo._playerSpeed.ToString("0.000");

		// エネミーの移動速度.
		this._enemySpeedSlider.value = StageInfo._enemySpeed;
		this._enemySpeedValue.text = StageInfo._enemySpeed.ToString("0.000");

		// カメラの高さ.
		this._cameraHeightSlider.value = StageInfo._cameraHeight;
		this._cameraHeightValue.text = StageInfo._cameraHeight.ToString("0.000");

		// カメラのズーム.
		this._cameraZoomSlider.value = StageInfo._cameraZoom;
		this._cameraZoomValue.text = StageInfo._cameraZoom.ToString("0.000");

		// ジャンプ時間.
		this._jumpTimeSlider.value = StageInfo._jumpTime;
		this._jumpTimeValue.text = StageInfo._jumpTime.ToString("0.000");

		// ジャンプパワー.
		this._jumpPowerSlider.value = StageInfo._jumpPower;
		this._jumpPowerValue.text = StageInfo._jumpPower.ToString("0.000");

		// プレイヤーの有無.
		this._enablePlayerSlider.value = StageInfo._enablePlayer;
		this._enablePlayerValue.text = (StageInfo._enablePlayer==1).ToString();

		// 強制勝利.
		this._forceWinSlider.value = StageInfo._forceWin;
		this._forceWinValue.text = (StageInfo._forceWin==1).ToString();

		// 強制勝利レベル.
		this._forceWinLevelSlider.value = StageInfo._forceWinLevel;
		this._forceWinLevelValue.text = StageInfo._forceWinLevel.ToString();
	}

	/// <summary>
	/// 非同期で置き換え処理をする.
	/// </summary>
	/// <returns>The avatar async.</returns>
	private System.Collections.IEnumerator replaseAvatarAsync()
	{
		// Takes the first active PlayerCtrl in the scene. Without one it logs and stops before the
		// loading overlay appears, so the stored avatar code has been changed but no model is
		// rebuilt.
		var player = GameObject.FindObjectOfType<PlayerCtrl>();
		if( player == null ){
			Debug.LogError( "Player was not found." );
			yield break;
		}

		// The overlay stays up while the player's avatar setup runs, and it is hidden only after
		// this coroutine has waited for that setup to finish.
		SceneCtrl.GetInstance()._overlayUI.startLoading();

		yield return player.setupAvatarAsync();

		SceneCtrl.GetInstance()._overlayUI.stopLoading();

	}

	private void OnEnable()
	{
		// Freezes scaled time, which also stops Time.time and WaitForSeconds, while the panel is
		// open.
		Time.timeScale = 0f;
	}

	private void OnDisable()
	{
		// Restores exactly 1, not whatever scale was in effect before OnEnable.
		Time.timeScale = 1f;
	}
}
