/*
 * Rotates its object every frame by _angle degrees around _axis in the chosen space; with
 * _deltaTime set the angle becomes a per-second rate, so 90 at 0.02 s per frame turns 1.8 degrees.
 */
using UnityEngine;

/// <summary>
/// 自動で回転させる
/// </summary>
public class AutoRotate : MonoBehaviour {

    public Vector3 _axis;           // 回転方向
    public float _angle;                       // 回転角度
    public Space _relativeTo;            // 回転スペース
    public bool _deltaTime;       // 経過時間に応じた回転

    /// <summary>
    /// サイクルTransform
    /// </summary>
    private Transform m_Tr = null;

    private void Awake() {
        m_Tr = transform;
    }

    private void Update() {
        float _a = _angle;

        if (_deltaTime) {
            _a *= Time.deltaTime;
        }

        m_Tr.Rotate(_axis, _a, _relativeTo);
    }
}
