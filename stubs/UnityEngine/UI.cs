// Stand-in for Unity's UI components (Graphic, Image, Text, Button, Toggle, Slider, ScrollRect): state and events, nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultGraphicMaterial;

        protected Material m_Material;
        private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        // The set material, else one default material shared by every graphic.
        public virtual Material material
        {
            get
            {
                if (m_Material != null)
                {
                    return m_Material;
                }
                if (s_DefaultGraphicMaterial == null)
                {
                    s_DefaultGraphicMaterial = new Material(Shader.Find("UI/Default"));
                    s_DefaultGraphicMaterial.name = "Default UI Material";
                }
                return s_DefaultGraphicMaterial;
            }
            set { m_Material = value; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        private Sprite m_Sprite;
        private Sprite m_OverrideSprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        // Reads the override when one is set, else sprite.
        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; }
            set { m_OverrideSprite = value; }
        }
    }

    public class Text : MaskableGraphic
    {
        private string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }

    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler,
        IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        // Interactable, and no CanvasGroup above (or on) it forbids interaction.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }
            // Every CanvasGroup up to the root counts here, even a disabled one; Unity skips
            // disabled groups and stops climbing at a group whose ignoreParentGroups is set.
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable)
                {
                    return false;
                }
            }
            return true;
        }

        // The following drive visual transitions and navigation in Unity; nothing is drawn here.
        public virtual void OnMove(AxisEventData eventData) { }

        public virtual void OnPointerDown(PointerEventData eventData) { }

        public virtual void OnPointerUp(PointerEventData eventData) { }

        public virtual void OnPointerEnter(PointerEventData eventData) { }

        public virtual void OnPointerExit(PointerEventData eventData) { }

        public virtual void OnSelect(BaseEventData eventData) { }

        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        private void Press()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            m_OnClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            Press();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Press();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        private bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            // Only stores the value; Unity's Toggle setter also raises onValueChanged and informs
            // its ToggleGroup, and this stub has no such event.
            set { m_IsOn = value; }
        }

        private void InternalToggle()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            InternalToggle();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            InternalToggle();
        }
    }

    public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float m_MinValue = 0f;
        private float m_MaxValue = 1f;
        private float m_Value;
        private SliderEvent m_OnValueChanged = new SliderEvent();

        // Clamped to minValue..maxValue; onValueChanged runs when the stored value changes.
        public virtual float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        private void Set(float input)
        {
            float lo = Math.Min(m_MinValue, m_MaxValue);
            float hi = Math.Max(m_MinValue, m_MaxValue);
            float newValue = Math.Clamp(input, lo, hi);
            if (m_Value == newValue)
            {
                return;
            }
            m_Value = newValue;
            m_OnValueChanged.Invoke(newValue);
        }

        private bool MayDrag(PointerEventData eventData)
        {
            return IsActive() && IsInteractable() && eventData.button == PointerEventData.InputButton.Left;
        }

        // A left-to-right slider: the pointer's horizontal movement over the slider's own
        // width moves the value by the same fraction of its range.
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!MayDrag(eventData))
            {
                return;
            }
            RectTransform rt = transform as RectTransform;
            if (rt == null || rt.rect.width <= 0f)
            {
                return;
            }
            Set(m_Value + eventData.delta.x / rt.rect.width * (m_MaxValue - m_MinValue));
        }

        /// <summary>
        /// Empty here; Unity's Slider sets useDragThreshold to false on the event, so its drag
        /// starts at once.
        /// </summary>
        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
        }
    }

    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler,
        IEndDragHandler, IDragHandler, IScrollHandler
    {
        public enum MovementType
        {
            Unrestricted = 0,
            Elastic = 1,
            Clamped = 2
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        private RectTransform m_Content;
        private bool m_Horizontal = true;
        private bool m_Vertical = true;
        private MovementType m_MovementType = MovementType.Elastic;
        private Vector2 m_Velocity;
        private bool m_Dragging;
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public bool horizontal
        {
            get { return m_Horizontal; }
            set { m_Horizontal = value; }
        }

        public bool vertical
        {
            get { return m_Vertical; }
            set { m_Vertical = value; }
        }

        public MovementType movementType
        {
            get { return m_MovementType; }
            set { m_MovementType = value; }
        }

        // While dragging: the last drag step per second of game time. No inertia after release.
        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            m_Velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive())
            {
                return;
            }
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null)
            {
                return;
            }
            Vector2 before = m_Content.anchoredPosition;
            Vector2 wanted = new Vector2(
                m_Horizontal ? before.x + eventData.delta.x : before.x,
                m_Vertical ? before.y + eventData.delta.y : before.y);
            // While dragging, elastic content follows the pointer one-to-one past its bounds here;
            // Unity damps movement beyond the bounds.
            if (m_MovementType == MovementType.Clamped)
            {
                wanted = Clamp(wanted);
            }
            float dt = Time.deltaTime;
            m_Velocity = dt > 0f
                ? new Vector2((wanted.x - before.x) / dt, (wanted.y - before.y) / dt)
                : Vector2.zero;
            SetContentAnchoredPosition(wanted);
        }

        // Elastic content springs back inside its bounds at once (no smoothing).
        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            m_Dragging = false;
            m_Velocity = Vector2.zero;
            if (m_MovementType == MovementType.Elastic && m_Content != null)
            {
                SetContentAnchoredPosition(Clamp(m_Content.anchoredPosition));
            }
        }

        public virtual void OnScroll(PointerEventData eventData)
        {
            if (!IsActive() || m_Content == null)
            {
                return;
            }
            // Deltas are used at a sensitivity of 1 here; Unity multiplies them by
            // scrollSensitivity, whose default is 1.
            float dx = eventData.scrollDelta.x;
            float dy = -eventData.scrollDelta.y;
            if (m_Vertical && !m_Horizontal)
            {
                if (Math.Abs(dx) > Math.Abs(dy))
                {
                    dy = dx;
                }
                dx = 0f;
            }
            if (m_Horizontal && !m_Vertical)
            {
                if (Math.Abs(dy) > Math.Abs(dx))
                {
                    dx = dy;
                }
                dy = 0f;
            }
            Vector2 pos = m_Content.anchoredPosition;
            Vector2 wanted = new Vector2(pos.x + dx, pos.y + dy);
            // Elastic content is clamped at once here too; Unity clamps on scroll only in Clamped
            // mode and leaves elastic content to spring back over later frames.
            if (m_MovementType != MovementType.Unrestricted)
            {
                wanted = Clamp(wanted);
            }
            SetContentAnchoredPosition(wanted);
        }

        // Moves the content on the enabled axes; a change raises onValueChanged.
        private void SetContentAnchoredPosition(Vector2 position)
        {
            Vector2 current = m_Content.anchoredPosition;
            float x = m_Horizontal ? position.x : current.x;
            float y = m_Vertical ? position.y : current.y;
            if (x == current.x && y == current.y)
            {
                return;
            }
            m_Content.anchoredPosition = new Vector2(x, y);
            m_OnValueChanged.Invoke(NormalizedPosition());
        }

        // Bounds and normalized position take the content as anchored at the view's top-left
        // (the view being this object's RectTransform): x runs 0..1 as the content moves left,
        // y is 1 at the top.
        private Vector2 HiddenSize()
        {
            RectTransform view = transform as RectTransform;
            float viewW = view != null ? view.rect.width : 0f;
            float viewH = view != null ? view.rect.height : 0f;
            Rect c = m_Content.rect;
            return new Vector2(Math.Max(0f, c.width - viewW), Math.Max(0f, c.height - viewH));
        }

        private Vector2 Clamp(Vector2 position)
        {
            Vector2 hidden = HiddenSize();
            return new Vector2(Math.Clamp(position.x, -hidden.x, 0f), Math.Clamp(position.y, 0f, hidden.y));
        }

        private Vector2 NormalizedPosition()
        {
            Vector2 hidden = HiddenSize();
            Vector2 pos = m_Content.anchoredPosition;
            float x = hidden.x > 0f ? -pos.x / hidden.x : 0f;
            float y = hidden.y > 0f ? 1f - pos.y / hidden.y : 0f;
            return new Vector2(x, y);
        }
    }
}
