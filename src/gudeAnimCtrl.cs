/*
 * Animates a guide object as a back-and-forth loop counted in frames. Each Update moves it by
 * _Position in x and y and rotates it by _Rotate in y and z. It reverses direction once a frame
 * counter passes its limit, so motion speed depends on frame rate. Scale is applied through a
 * coroutine started every frame, which sets the scale at once and advances its own counter one
 * second later.
 */
using UnityEngine;
using System.Collections;

//=============================
///	ガイドアニメーション
///
//=============================
public class gudeAnimCtrl : MonoBehaviour {

	//初期値
	public Vector3			_Position;
	public Vector3			_Rotate;
	public Vector3			_Scale;
	//フレーム
	[Header("Position")]
	public float			_position_limits_frame		= 30.0f;
	private float			m_position_frame;
	[Header("Rotation")]
	public float			_rotate_limits_frame		= 30.0f;
	private float			m_rotate_frame;
	[Header("Scale")]
	public float			_scale_limits_frame			= 30.0f;
	private float			m_scale_frame;

	// Use this for initialization
	void Start () {
		m_position_frame	= 0.0f;
		m_rotate_frame		= 0.0f;
		m_scale_frame		= 0.0f;
	}

	// Update is called once per frame
	void Update () {
		Position();
		Rotate();
		StartCoroutine("Scale");
	}
	/// <summary>
	/// Position制御
	/// <summary>
	void Position(){
		this.transform.Translate(new Vector3(_Position.x, _Position.y, 0.0f));

		// The move happens before the check. With a limit of 30, the counter runs from 0 to 31,
		// giving 32 moves before _Position is negated and the object heads back.
		if( m_position_frame > _position_limits_frame ){
			m_position_frame = 0.0f;
			_Position *= -1;
		}else{
			m_position_frame++;
		}
	}
	/// <summary>
	/// Rotate制御
	/// <summary>
	void Rotate(){
		// The x component of _Rotate is ignored.
		this.transform.Rotate(new Vector3( 0.0f, _Rotate.y, _Rotate.z));

		if( m_rotate_frame > _rotate_limits_frame ){
			m_rotate_frame = 0.0f;
			_Rotate *= -1;
		}else{
			m_rotate_frame++;
		}
	}
	/// <summary>
	/// Scale制御
	/// <summary>
	IEnumerator Scale(){
		//スケール調整
		this.transform.localScale = new Vector3( _Scale.x, _Scale.y, _Scale.z );
		// After a one-second wait, this coroutine advances the shared counter. Negating _Scale
		// flips the sign of every scale axis, which mirrors the object.
		yield return new WaitForSeconds(1.0f);
		if( m_scale_frame > _scale_limits_frame ){
			m_scale_frame = 0.0f;
			_Scale *= -1;
		}else{
			m_scale_frame++;
		}
	}
}
