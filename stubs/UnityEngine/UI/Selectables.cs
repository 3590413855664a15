// Plain stand-in for the Unity engine written for this project: buttons, toggles, input fields, sliders and dropdowns as data with their events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = Color.white,
                    highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1.0f),
                    pressedColor = new Color(0.78f, 0.78f, 0.78f, 1.0f),
                    disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f)
                };
            }
        }
    }

    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public enum Transition
        {
            None = 0,
            ColorTint = 1,
            SpriteSwap = 2,
            Animation = 3
        }

        bool m_interactable = true;

        public bool interactable
        {
            get { return m_interactable; }
            set { m_interactable = value; }
        }

        public Graphic targetGraphic { get; set; }
        public Transition transition { get; set; } = Transition.ColorTint;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public SpriteState spriteState { get; set; }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }

        // Interactable unless a CanvasGroup above says otherwise.
        public virtual bool IsInteractable()
        {
            if (!m_interactable)
                return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled)
                {
                    if (!g.interactable)
                        return false;
                    if (g.ignoreParentGroups)
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Does nothing; Unity's makes this the EventSystem's selected object.
        /// </summary>
        public virtual void Select()
        {
        }

        /// <summary>
        /// These pointer handlers change no state here; Unity's Selectable moves to its pressed,
        /// highlighted or normal look on them.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        ButtonClickedEvent m_onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_onClick; }
            set { m_onClick = value; }
        }

        // A click: onClick runs when the button is active and interactable, as with a real press.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button clicks here; Unity's Button reacts only to the left one.
            Press();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Press();
        }

        void Press()
        {
            if (IsActive() && IsInteractable())
                m_onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        bool m_isOn;
        ToggleGroup m_group;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public Graphic graphic { get; set; }

        public ToggleGroup group
        {
            get { return m_group; }
            set
            {
                if (m_group != null)
                    m_group.UnregisterToggle(this);
                m_group = value;
                if (m_group != null)
                {
                    m_group.RegisterToggle(this);
                    if (m_isOn)
                        m_group.NotifyToggleOn(this);
                }
            }
        }

        public bool isOn
        {
            get { return m_isOn; }
            set { Set(value, true); }
        }

        void Set(bool value, bool notify)
        {
            if (m_isOn == value)
                return;
            if (m_group != null && !value && !m_group.allowSwitchOff && !m_group.AnyOtherOn(this) && IsActive())
                return;
            m_isOn = value;
            if (m_isOn && m_group != null)
                m_group.NotifyToggleOn(this);
            // Shows the check mark by enabling its graphic; Unity's Toggle fades the graphic's
            // alpha instead.
            if (graphic != null)
                graphic.enabled = m_isOn;
            if (notify)
                onValueChanged.Invoke(m_isOn);
        }

        internal void SetSilently(bool value)
        {
            m_isOn = value;
            if (graphic != null)
                graphic.enabled = m_isOn;
            onValueChanged.Invoke(m_isOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // As with Button, every pointer button toggles; Unity's Toggle takes only the left
            // one.
            if (IsActive() && IsInteractable())
                isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        readonly List<Toggle> m_toggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        public void RegisterToggle(Toggle toggle)
        {
            if (!m_toggles.Contains(toggle))
                m_toggles.Add(toggle);
        }

        public void UnregisterToggle(Toggle toggle)
        {
            m_toggles.Remove(toggle);
        }

        // Turns the others off.
        public void NotifyToggleOn(Toggle toggle)
        {
            // A toggle outside the group is not checked here; Unity's ToggleGroup throws an
            // ArgumentException for it.
            foreach (var t in m_toggles.ToArray())
            {
                if (t != toggle && t.isOn)
                    t.SetSilently(false);
            }
        }

        internal bool AnyOtherOn(Toggle toggle)
        {
            foreach (var t in m_toggles)
            {
                if (t != toggle && t.isOn)
                    return true;
            }
            return false;
        }
    }

    public class InputField : Selectable, ISubmitHandler
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        string m_text = string.Empty;

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }

        // Setting the text shows it in textComponent and raises onValueChanged, as typing would.
        public string text
        {
            get { return m_text; }
            set
            {
                var v = value ?? string.Empty;
                if (v == m_text)
                    return;
                m_text = v;
                if (textComponent != null)
                    textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }

        // No keyboard: focusing does nothing.
        public void ActivateInputField()
        {
        }

        // The end of an edit: onEndEdit runs with the text.
        public virtual void OnSubmit(BaseEventData eventData)
        {
            // Ends the edit at once; Unity's InputField starts editing on submit and raises
            // onEndEdit only when editing stops.
            onEndEdit.Invoke(m_text);
        }
    }

    public class Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        int m_value;

        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public Text captionText { get; set; }

        public int value
        {
            get { return m_value; }
            set
            {
                var v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (v == m_value)
                    return;
                m_value = v;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }

        public void RefreshShownValue()
        {
            if (captionText != null)
                captionText.text = m_value < options.Count ? options[m_value].text ?? string.Empty : string.Empty;
        }

        public void AddOptions(List<string> texts)
        {
            foreach (var t in texts)
                options.Add(new OptionData(t));
            RefreshShownValue();
        }

        // No list is shown: a click does nothing.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
        }
    }
}
