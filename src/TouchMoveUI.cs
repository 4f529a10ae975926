/*
 * Drags the UI element by adding each drag event's pointer delta to its anchored position; Start
 * caches the RectTransform used for this.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TouchMoveUI : EventTrigger {

	private RectTransform m_RectTransform;

	// ドラッグ中に毎フレーム呼ばれる
	public override void OnDrag(PointerEventData eventData){
		base.OnDrag(eventData);
		m_RectTransform.anchoredPosition += eventData.delta;
	}

	void Start () {
		m_RectTransform = GetComponent<RectTransform>();
		}
	
	}
