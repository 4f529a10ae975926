/*
 * Scrolls a UI element left at speed units per second and wraps it. Once its x is no longer above
 * _ScrollerMax, it jumps right by _ScrollerMin in one step, e.g. from -7.1 to 7.9 with the
 * defaults.
 */
using UnityEngine;

public class BGCtrl : MonoBehaviour {

    RectTransform _rect;
    Vector3 _vector3;

    public float speed = 10f;
    public float _ScrollerMax = -7f;
    public float _ScrollerMin = 15f;

    // Use this for initialization
    void Start () {
        _rect = GetComponent<RectTransform>();
    }
	
    // Update is called once per frame
    void Update()
    {
        if (_ScrollerMax < _rect.position.x)
        {
            _rect.transform.Translate(-speed * Time.deltaTime, 0f, 0f);
        }
        else {
            _rect.transform.Translate(_ScrollerMin, 0f, 0f);
        }
    }
}
