/*
 * Follows the player with a camera. Each LateUpdate during play places the camera behind the
 * target at a fixed distance and height, never below the depth floor, with vertical movement
 * smoothed. A jump coroutine drives the orthographic size from a curve and then restores the stage
 * zoom. initialize must run first; it sets the target and re-enables the component.
 */
using System.Collections;
using UnityEngine;
using VALVINOR;

public class PlayerCameraCtrl : MonoBehaviour {
	private Camera m_CameraValue       = null;
	private PlayerCtrl m_Target        = null;
	private float m_Length             = 0f;
	private float m_DepthY             = 0f;
	private Transform m_Tr             = null;
	private GetPlayState m_PlayState   = null;
	private IEnumerator m_JumpMoveIterator = null;

	[SerializeField]
	private AnimationCurve m_JumpCameraDepthCurve = null;

	public Camera _camera {
		get {
			if( m_CameraValue == null ) {
				m_CameraValue = GetComponent<Camera>();
			}
			return m_CameraValue;
		}
	}

	public void initialize( PlayerCtrl iTarget, float iLength, GetPlayState iPlayState ) {
		m_Target         = iTarget;
		m_Length         = iLength;
		m_Tr             = transform;
		m_PlayState      = iPlayState;
		updateTransform();
		enabled          = true;
	}

	public void startJumpMove() {
		if( m_JumpMoveIterator != null) {
			StopCoroutine( m_JumpMoveIterator );
		}
		// Any running jump coroutine is stopped first, so only one animates the zoom at a time.
		StartCoroutine( m_JumpMoveIterator = jumpMoveAsync() );
	}

	private IEnumerator jumpMoveAsync() {
		// The curve time advances by 40 / _jumpTime each frame until it reaches the last key's
		// time; for example, a _jumpTime of 2 gives steps of 20.
		for( float i = 0f; i < m_JumpCameraDepthCurve.keys[ m_JumpCameraDepthCurve.length - 1 ].time; i += ( 1f / m_Target._jumpTime ) * 40f ) {
			_camera.orthographicSize = m_JumpCameraDepthCurve.Evaluate( i );
			yield return 0;
		}
		_camera.orthographicSize = StageInfo._cameraZoom;
	}

	public void setDepth( float iDepthY ) {
		m_DepthY = iDepthY;
	}

	public void updateTransform() {
		// Disables itself when the target is missing or inactive; LateUpdate then stops running
		// until initialize enables it again.
		if( m_Target == null || !m_Target.isActiveAndEnabled ) {
			enabled       = false;
			return;
		}
		float height = StageInfo._cameraHeight;
		Vector3 pos  = m_Target._basePosition + m_Target.transform.forward * -m_Length;
		if( m_Target._isJumping ) {
			pos      += UnityEngine.Vector3.up * m_Target._jumpDistance;
		}
		pos.y        += height;

		// m_DepthY acts as a floor for the camera height.
		if( pos.y < m_DepthY ) {
			pos.y   = m_DepthY;
		}
		// X and Z snap to the target, but Y moves only a quarter of the remaining gap per call;
		// for example, going from 0 toward 8 gives 2, then 3.5.
		m_Tr.position = new Vector3( pos.x, m_Tr.position.y + ( pos.y - m_Tr.position.y ) * 0.25f, pos.z );
		// The look point is taken at the camera's own height, so the camera turns only around its
		// vertical axis and does not pitch.
		m_Tr.LookAt( new Vector3( m_Target.transform.position.x, m_Tr.position.y, m_Target.transform.position.z ) );
	}

	private void LateUpdate() {
		if( m_PlayState != null && m_PlayState() == PlayState.Play ) {
			updateTransform();
		}
	}
}
