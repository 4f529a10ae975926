// The project's touch input (BR.Inputs): the current touch of each frame (its phase and how far it
// has moved since it began) and the component that a touch hits through a camera. Turned off with
// SetActive(false) while a popup covers the screen.
using UnityEngine;
using VALVINOR;

namespace BR.Inputs {
	public class TouchManager : SingletonMonoBehaviour<TouchManager> {

		/// <summary>
		/// Whether touches are taken at all.
		/// </summary>
		private bool m_IsActive = true;

		/// <summary>
		/// Whether a touch began, went on or ended this frame.
		/// </summary>
		private bool m_IsTouching;

		private TouchPhase m_Phase;

		private Vector2 m_StartPosition;

		private Vector2 m_Position;

		public void SetActive(bool iIsActive) {
			m_IsActive = iIsActive;
		}

		private void Update() {
			// Unity reports the first finger as the left mouse button, so this covers touch
			// screens as well as the mouse.
			Vector2 aPosition = Input.mousePosition;

			if (Input.GetMouseButtonDown(0)) {
				m_IsTouching = true;
				m_Phase = TouchPhase.Began;
				m_StartPosition = aPosition;
			} else if (Input.GetMouseButton(0)) {
				m_IsTouching = true;
				m_Phase = (aPosition == m_Position) ? TouchPhase.Stationary : TouchPhase.Moved;
			} else if (Input.GetMouseButtonUp(0)) {
				m_IsTouching = true;
				m_Phase = TouchPhase.Ended;
			} else {
				m_IsTouching = false;
			}

			m_Position = aPosition;
		}

		/// <summary>
		/// Whether the current touch is in the given phase. False with no touch.
		/// </summary>
		public bool EqualPhase(TouchPhase iPhase) {
			return m_IsActive && m_IsTouching && m_Phase == iPhase;
		}

		/// <summary>
		/// How far the current touch has moved since it began, in screen pixels.
		/// </summary>
		public Vector2 SwipeDirection() {
			return m_Position - m_StartPosition;
		}

		/// <summary>
		/// The first component of type T on a collider under the current touch, seen through
		/// iCamera. Null with no touch, when turned off, or when nothing of type T is hit.
		/// </summary>
		public T TouchComponent<T>(Camera iCamera) where T : Component {
			if (!m_IsActive || !m_IsTouching) {
				return null;
			}

			RaycastHit[] aHits = Physics.RaycastAll(iCamera.ScreenPointToRay(m_Position));
			foreach (RaycastHit aHit in aHits) {
				T aComponent = aHit.collider.GetComponent<T>();
				if (aComponent != null) {
					return aComponent;
				}
			}
			return null;
		}
	}
}
