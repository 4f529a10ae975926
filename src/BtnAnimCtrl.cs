/*
 * Makes a UI element wobble by moving, rotating and scaling it back and forth. Position and Rotate
 * apply their step every frame and reverse direction when their frame counter passes its limit.
 * With the default of 30, the counter climbs from 0 to 31 over 32 frames, so each direction gets
 * 32 equal steps and the element returns to where it began. The motion is counted in frames, not
 * seconds. Every Update also starts a Scale coroutine, which applies _Scale at once and advances
 * its counter a second later.
 */
using UnityEngine;
using System.Collections;

public class BtnAnimCtrl : MonoBehaviour {

    public Vector2 _Position;
    public float _RotateZ;
    public Vector2 _Scale;

    [Header("Position")]
    public float _position_limits_frame = 30f;
    float m_position_frame;

    [Header("Rotation")]
    public float _rotate_limits_frame = 30f;
    float m_rotate_frame;

    [Header("Scale")]
    public float _scale_limits_frame = 30f;
    float m_scale_frame;

    RectTransform _rect;

    // Use this for initialization
    void Start () {

        m_position_frame = 0f;
        m_rotate_frame = 0f;
        m_scale_frame = 0f;

        _rect = GetComponent<RectTransform>();
    }
	
    // Update is called once per frame
    void Update()
    {
        Position();
        Rotate();
        StartCoroutine("Scale");
    }

    void Position(){

        transform.Translate(new Vector3(_Position.x, _Position.y, 0f));

        if (m_position_frame <= _position_limits_frame)
        {
            m_position_frame += 1f;
        }
        else {
            m_position_frame = 0f;
            _Position *= -1f;
        }
    
    }//Position

    void Rotate(){
        transform.Rotate (new Vector3 (0f, 0f, _RotateZ));

        if (m_rotate_frame <= _rotate_limits_frame)
        {
            m_rotate_frame += 1f;
        }
        else {
            m_rotate_frame = 0f;
            _RotateZ *= -1f;
        }
    }//Rotate

    IEnumerator Scale()
    {
        _rect.localScale = new Vector3 (_rect.localScale.x+_Scale.x, _rect.localScale.y + _Scale.y, 1f);
        yield return new WaitForSeconds(1f);

        if (m_scale_frame <= _scale_limits_frame)
        {
            m_scale_frame += 1f;
        }
        else {
            m_scale_frame = 0f;
            _Scale *= -1f;
        }

    }//Scale
}
