// Stand-in for UnityEngine.UI (uGUI): Graphic, Image, RawImage, Text, Selectable, Button, Toggle,
// Slider, InputField, ScrollRect, Scrollbar. Nothing is drawn: they hold their values, and their
// events fire as in Unity (Toggle.isOn and Slider.value raise onValueChanged when the value
// changes, one toggle of a group is on; Button.onClick and InputField.onEndEdit are raised by
// whoever presses or types).
// Serialized fields keep Unity's names (m_Text, m_Value, ...).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        // The nearest Canvas on this object or above it.
        public Canvas canvas
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var c = t.GetComponent<Canvas>();
                    if (c != null) return c;
                }
                return null;
            }
        }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp(value, 0f, 1f); } }

        // The RectTransform takes the sprite's size in pixels.
        public void SetNativeSize()
        {
            if (m_Sprite != null && rectTransform != null) rectTransform.sizeDelta = m_Sprite.rect.size;
        }
    }

    public class RawImage : Graphic
    {
        [SerializeField] Texture m_Texture;

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        // The target graphic; as on a control made in the editor, the object's own Image.
        public Image image
        {
            get
            {
                if (m_TargetGraphic == null)
                    m_TargetGraphic = GetComponent<Image>() ?? gameObject.AddComponent<Image>();
                return m_TargetGraphic as Image;
            }
            set { m_TargetGraphic = value; }
        }

        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;
        // The object holding the group the view puts the toggle in (Unity's ToggleGroup, which no
        // script names); not marked serialized, so a toggle the view puts in no group stays loose.
        GameObject m_Group;

        // In a group (while active) one toggle is on: turning one on turns the others off first,
        // and the one on stays on.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                bool grouped = m_Group != null && isActiveAndEnabled;
                if (grouped && !value) return;
                m_IsOn = value;
                if (grouped)
                    foreach (var t in FindObjectsOfType<Toggle>())
                        if (t != this && t.m_Group == m_Group && t.m_IsOn) { t.m_IsOn = false; t.onValueChanged.Invoke(false); }
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { if (m_MaxValue != value) { m_MaxValue = value; this.value = m_Value; } }
        }

        // Clamped to [min, max]; a change raises onValueChanged.
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (m_Value == v) return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] float m_Value;

        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp(value, 0f, 1f); } }
    }

    public class ScrollRect : MonoBehaviour
    {
        [SerializeField] RectTransform m_Content;
        Vector2 m_NormalizedPosition;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public Vector2 velocity { get; set; }
        public Vector2 normalizedPosition { get { return m_NormalizedPosition; } set { m_NormalizedPosition = value; } }

        public float verticalNormalizedPosition
        {
            get { return m_NormalizedPosition.y; }
            set { m_NormalizedPosition = new Vector2(m_NormalizedPosition.x, value); }
        }
    }

    public class InputField : Selectable
    {
        public enum LineType { SingleLine = 0 }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        [SerializeField] int m_CharacterLimit;
        [SerializeField] LineType m_LineType = LineType.SingleLine;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();

        public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Math.Max(0, value); } }
        public LineType lineType { get { return m_LineType; } set { m_LineType = value; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnValidateInput onValidateInput { get; set; }

        // As Unity's SetText: a single line drops line breaks and tabs; each character goes through
        // onValidateInput when set (a zero char is dropped); the character limit cuts the rest.
        public string text
        {
            get { return m_Text; }
            set
            {
                value = (value ?? "").Replace("\0", "");
                if (m_LineType == LineType.SingleLine) value = value.Replace("\n", "").Replace("\t", "");
                int n = m_CharacterLimit > 0 ? Math.Min(m_CharacterLimit, value.Length) : value.Length;
                if (onValidateInput == null) { m_Text = value.Substring(0, n); return; }
                var s = "";
                for (int i = 0; i < n; i++)
                {
                    char c = onValidateInput(s, s.Length, value[i]);
                    if (c != 0) s += c;
                }
                m_Text = s;
            }
        }
    }
}
