/*
 * Lets a user point at a model and read off a direction. A click casts a ray from the camera and
 * takes one hit; the hit position, normalized from the world origin, is shown in three fields
 * every frame and can be copied to the clipboard as a JSON-like fragment. Swipes rotate the camera
 * pivot, and the scroll wheel moves the camera along its local z axis.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapEdit : MonoBehaviour {

	[SerializeField]
	private Camera m_Camera;

	[SerializeField]
	private Transform m_CameraPivot;

	[SerializeField]
	private Transform m_Target;

	[SerializeField]
	private Transform m_HitPoint;

	[Header("UI"),SerializeField]
	private InputField m_X_Dir;
	[SerializeField]
	private InputField m_Y_Dir;
	[SerializeField]
	private InputField m_Z_Dir;
	[SerializeField]
	private Toggle m_ViewToggle;
	[SerializeField]
	private Button m_CopyToClipboard;


	/// <summary>
	/// Swipe position from the previous frame; it is reset to zero whenever no move is in progress,
	/// so a new swipe starts without a jump.
	/// </summary>
	private Vector2 m_PrevSwipe;

	private LineRenderer m_Line;

	/// <summary>
	/// Direction from the world origin to the last hit point; it stays zero until the first hit.
	/// </summary>
	private Vector3 m_Normalized;

	// Use this for initialization
	private void Start () {

		m_Target.gameObject.SetActive(false);

		m_Line = GetComponent<LineRenderer>();
	
		m_ViewToggle.onValueChanged.AddListener(
			(bool arg0) => {
				m_Target.gameObject.SetActive(arg0);
			}
		);

		m_CopyToClipboard.onClick.AddListener(
			() => {
				// Writes each component with two decimals, e.g. (0.6, 0.8, 0) gives "dir_x":0.60,
				// "dir_y":0.80, "dir_z":0.00.
				GUIUtility.systemCopyBuffer = string.Format("\"dir_x\":{0:0.00}, \"dir_y\":{1:0.00}, \"dir_z\":{2:0.00}", 
					m_Normalized.x, m_Normalized.y, m_Normalized.z);
			}
		);
	}
	
	// Update is called once per frame
	private void Update () {
	
		m_X_Dir.text = m_Normalized.x.ToString("0.00");
		m_Y_Dir.text = m_Normalized.y.ToString("0.00");
		m_Z_Dir.text = m_Normalized.z.ToString("0.00");

		if(Input.GetMouseButtonDown(0)){
			SetRay();
		}

		Zoom();

		Swipe();

		Debug.DrawLine(m_HitPoint.position, m_HitPoint.up * -5.0f);
	}

	private void Swipe(){

		var touch = VALVINOR.SingletonMonoBehaviour<BR.Inputs.TouchManager>.GetInstance();
		if(touch.EqualPhase(TouchPhase.Moved)){

			Vector2 diff = touch.SwipeDirection() - m_PrevSwipe;

			// Scales rotation by camera distance: z is kept between -20 and -7.5, so the factor is
			// positive and grows when zoomed out, e.g. z = -10 gives 0.5 degrees per unit of
			// swipe.
			diff *= -0.05f * m_Camera.transform.localPosition.z;

			m_CameraPivot.eulerAngles  += (Vector3.up * diff.x) + (-Vector3.right * diff.y);

			m_PrevSwipe = touch.SwipeDirection();
		}
		else{

			m_PrevSwipe = Vector2.zero;
		}
	}

	private void Zoom() {

		float delta = Input.mouseScrollDelta.y;

		// Rebuilds the position from z alone, so any x or y offset on the camera is dropped; a
		// positive scroll moves it toward the pivot, stopping at -7.5.
		m_Camera.transform.localPosition = Vector3.forward * Mathf.Clamp(m_Camera.transform.localPosition.z + delta, -20.0f, -7.5f);
	}

	private void SetRay() {

		var ray = m_Camera.ScreenPointToRay(Input.mousePosition);

		var hits = Physics.RaycastAll(ray);

		if(hits != null){

			// The loop breaks after its first element, so only one hit is applied; an empty array
			// leaves the previous point and line unchanged.
			foreach(var hit in hits){

				m_HitPoint.position = hit.point;

				m_Normalized = m_HitPoint.position.normalized;

				// Turns the marker so its up axis points outward along the direction from the
				// origin.
				m_HitPoint.rotation = Quaternion.FromToRotation(Vector3.up, m_Normalized);

				m_Line.positionCount = 2;

				m_Line.SetPositions(new Vector3[2]{Vector3.zero, m_HitPoint.position});
				
				break;
			}
		}
	}

}
