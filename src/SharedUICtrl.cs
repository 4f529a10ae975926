/*
 * Holds the shared header, footer, popups, back button and click wall. It toggles the whole
 * canvas, fades header and footer together, and reports the canvas size from its RectTransform.
 */
using UnityEngine;
using VALVINOR;

public class SharedUICtrl : MonoBehaviour {
	public GameObject _objectClickWall;
	public HeaderCtrl _headerCtrl;
	public FooterCtrl _footerCtrl;
	public PopupCtrl _popupCtrl;
	public BackButtonCtrl _backButtonCtrl;
	public void setEnable(bool enable){
		GetComponent<Canvas>().enabled = enable;
	}
	public void fadeOut(float iFadeRate) {
		// Header and footer move to alpha 0 with the flag false; fadeIn uses 1 and true.
		_headerCtrl.fadeTo(0.0f, false, iFadeRate);
		_footerCtrl.fadeTo(0.0f, false, iFadeRate);
	}
	public void fadeIn(float iFadeRate) {
		_headerCtrl.fadeTo(1.0f, true, iFadeRate);
		_footerCtrl.fadeTo(1.0f, true, iFadeRate);
	}
	public float getCanvasSizeX(){
		return GetComponent<RectTransform> ().sizeDelta.x;
	}
	public float getCanvasSizeY(){
		return GetComponent<RectTransform> ().sizeDelta.y;
	}
}
