// Stands in for Unity's UI: Canvas, CanvasGroup and UnityEngine.UI (Graphic, Text, Image, ScrollRect).
using UnityEngine.EventSystems;

namespace UnityEngine {
	public class Canvas : Behaviour {
		[SerializeField] RenderMode m_RenderMode;
		[SerializeField] Camera m_Camera;
		public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
		public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
	}

	public class CanvasGroup : Component {
		[SerializeField] float m_Alpha = 1f;
		public float alpha { get { return m_Alpha; } set { m_Alpha = value; } }
	}
}

namespace UnityEngine.UI {
	public abstract class Graphic : UIBehaviour {
		[SerializeField] Color m_Color = Color.white;
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public class Text : Graphic {
		[SerializeField] string m_Text = "";
		[SerializeField] Font m_Font;
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public Font font { get { return m_Font; } set { m_Font = value; } }
	}

	public class Image : Graphic {
		[SerializeField] Sprite m_Sprite;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		// Blank placeholder sprites carry no pixel size, so the rect keeps its size.
		public void SetNativeSize() { }
	}

	// Follows the pointer like Unity's: the content moves by the pointer's travel since the drag began,
	// on the enabled axes. No elasticity or inertia.
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
		[SerializeField] RectTransform m_Content;
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;
		Vector2 m_PointerStart, m_ContentStart;
		bool m_Dragging;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }

		public virtual void OnBeginDrag(PointerEventData eventData) {
			if (!IsActive() || m_Content == null) return;
			m_PointerStart = eventData.position;
			m_ContentStart = m_Content.anchoredPosition;
			m_Dragging = true;
		}
		public virtual void OnDrag(PointerEventData eventData) {
			if (!m_Dragging || !IsActive() || m_Content == null) return;
			Vector2 pos = m_Content.anchoredPosition, d = eventData.position - m_PointerStart;
			if (m_Horizontal) pos.x = m_ContentStart.x + d.x;
			if (m_Vertical) pos.y = m_ContentStart.y + d.y;
			m_Content.anchoredPosition = pos;
		}
		public virtual void OnEndDrag(PointerEventData eventData) {
			m_Dragging = false;
		}
	}
}
