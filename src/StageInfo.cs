/*
 * Holds static stage state and tunable game settings shared by the whole process. load and save
 * move the tunable settings to and from PlayerPrefs, under keys equal to the field names. reset
 * restores the defaults and saves them at once. The stage selection fields, such as _mapId and
 * _score, and _dialsSpace are not part of this persistence.
 */
using UnityEngine;

public class StageInfo
{
    //=============================================
    // メンバ変数.
    //=============================================
    public static int  _mapId;
    public static int  _stageId;
    public static int  _score;
    public static bool _isSelectClearedStage;
    public static MStageVEntity _stage;
    public static StageResultData _stageResultData;
    public static bool _hasReleasedArea = false;
    public static bool _hasReleasedMap = false;
    public static bool _isEventMap = false;

    //=============================================
    // プロパティ.
    //=============================================
    public static float      _playerSpeed   = _defaultPlayerSpeed;
    public static float      _enemySpeed    = _defaultEnemySpeed;
    /// <summary>
    /// DialsCtrl places dials and tower pieces along y in steps of this value. Because it is
    /// negative, the dials stack downward from the tower origin. It starts at the same value as
    /// _defaultDialsSpace.
    /// </summary>
    public static float      _dialsSpace    = -2.6f;
    public static float      _cameraHeight  = _defaultCameraHeight;
    public static float      _cameraZoom    = _defaultCameraZoom;
    public static float      _jumpPower     = _defaultJumpPower;
    public static float      _jumpTime      = _defaultJumpTime;
    public static int        _enablePlayer  = _defaultEnablePlayer;
    public static int        _forceWin      = _defaultForceWin;
    public static int        _forceWinLevel = _defaultForceWinLevel;

    public const float    _defaultPlayerSpeed   = 1.5f;
    public const float    _defaultEnemySpeed    = 0.6f;
    public const float    _defaultDialsSpace    = -2.6f;
    public const float    _defaultCameraHeight  = 0.15f;
    public const float    _defaultCameraZoom    = 5f;
    public const float    _defaultJumpPower     = 1f;
    public const float    _defaultJumpTime      = 30f;
    public const int      _defaultEnablePlayer  = 1;
    public const int      _defaultForceWin      = 0;
    public const int      _defaultForceWinLevel = 3;

    //=============================================
    // コントロール系メソッド.
    //=============================================
    public static void load()
    {
        _playerSpeed = PlayerPrefs.GetFloat("_playerSpeed", _defaultPlayerSpeed);
        _enemySpeed = PlayerPrefs.GetFloat("_enemySpeed", _defaultEnemySpeed);
        _cameraHeight = PlayerPrefs.GetFloat("_cameraHeight", _defaultCameraHeight);
        _cameraZoom = PlayerPrefs.GetFloat("_cameraZoom", _defaultCameraZoom);
        _jumpPower = PlayerPrefs.GetFloat("_jumpPower", _defaultJumpPower);
        _jumpTime = PlayerPrefs.GetFloat("_jumpTime", _defaultJumpTime);
        _enablePlayer = PlayerPrefs.GetInt("_enablePlayer", _defaultEnablePlayer);
        _forceWin = PlayerPrefs.GetInt("_forceWin", _defaultForceWin);
        _forceWinLevel = PlayerPrefs.GetInt("_forceWinLevel", _defaultForceWinLevel);
    }

    public static void save()
    {
        // Values go to PlayerPrefs; Unity writes them to disk on quit or on PlayerPrefs.Save,
        // which this method does not call.
        PlayerPrefs.SetFloat("_playerSpeed", _playerSpeed);
        PlayerPrefs.SetFloat("_enemySpeed", _enemySpeed);
        PlayerPrefs.SetFloat("_cameraHeight", _cameraHeight);
        PlayerPrefs.SetFloat("_cameraZoom", _cameraZoom);
        PlayerPrefs.SetFloat("_jumpPower", _jumpPower);
        PlayerPrefs.SetFloat("_jumpTime", _jumpTime);
        PlayerPrefs.SetInt("_enablePlayer", _enablePlayer);
        PlayerPrefs.SetInt("_forceWin", _forceWin);
        PlayerPrefs.SetInt("_forceWinLevel", _forceWinLevel);
    }

    public static void reset()
    {
        _playerSpeed   = _defaultPlayerSpeed;
        _enemySpeed    = _defaultEnemySpeed;
        _cameraHeight  = _defaultCameraHeight;
        _cameraZoom    = _defaultCameraZoom;
        _jumpPower     = _defaultJumpPower;
        _jumpTime      = _defaultJumpTime;
        _enablePlayer  = _defaultEnablePlayer;
        _forceWin      = _defaultForceWin;
        _forceWinLevel = _defaultForceWinLevel;

        // Saving after reset makes the next load return the defaults as well.
        save();
    }
}
