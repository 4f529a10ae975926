/*
 * Rocks the GameObject it sits on back and forth around Y while a model or placeholder is
 * registered through setPrefab, and offers setters that position and scale that display.
 */
using UnityEngine;

// Var9000_User_Avatar
public class AvatarRotateCtrl : MonoBehaviour 
{
	// アバター詳細説明画面の3Dアバターの回転処理に使用
	// 呼び出し元：SC21
	public GameObject m_3DObject;
	public GameObject m_NoneObject;
	public LossyScaler m_lossyScaler;

	[Header("Position")]
	public Transform _positionObject;
	public float _RotateY;
	float m_rotate_frame;

	[Header("Rotation")]
	public float _rotate_limits_frame = 30.0f;

	void Start()
	{
		m_rotate_frame = 0.0f;
	}

	void Update()
	{
		if (m_3DObject != null) {
			Rotate();
		}
	}
	void Rotate()
	{
		transform.Rotate (new Vector3 (0, _RotateY, 0));
		// The swing is counted in frames. The counter climbs from 0 to 31 before it resets, so
		// with the default limit of 30 and _RotateY of 1, each swing turns 32 degrees before
		// reversing.
		if (m_rotate_frame > _rotate_limits_frame) {
			m_rotate_frame = 0;
			_RotateY *= -1;
		} else {
			m_rotate_frame++;
		}
	}
	public void setPrefab(GameObject gameObject){
		m_3DObject = gameObject;
	}
	public GameObject setNoneObject(){
		m_NoneObject.SetActive(true);
		return m_NoneObject;
	}
	public void setNoneObjectActive(bool ibool){
		m_NoneObject.SetActive(ibool);
	}
	public void setPositionObject(Vector3 iVector3)
	{
		_positionObject.localPosition = iVector3;
	}
	public void setObject(Vector3 iVector3)
	{
		m_lossyScaler._lossyScale = new Vector3 (iVector3.x,iVector3.y, iVector3.z);
	}
}
