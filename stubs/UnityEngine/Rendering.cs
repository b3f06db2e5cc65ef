// Stands in for Unity's rendering types: Renderer, SpriteRenderer, MeshRenderer, Material, Sprite, TextMesh, Font, TextAsset.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Renderer : Component {
		[SerializeField] bool m_Enabled = true;
		[SerializeField] int m_SortingOrder;
		[SerializeField] Material m_Material;
		Material m_Instance;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
		// Like Unity: the first read gives this renderer its own copy of the shared material.
		public Material material {
			get {
				if (m_Instance == null) {
					m_Instance = m_Material == null ? new Material() : new Material(m_Material);
					m_Material = m_Instance;
				}
				return m_Instance;
			}
		}
	}

	public class SpriteRenderer : Renderer {
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Color m_Color = Color.white;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public class MeshRenderer : Renderer {
	}

	public class Material : Object {
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Material() { }
		public Material(Material source) {
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
		}
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		public Color GetColor(string propertyName) {
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f);
		}
	}

	public class Sprite : Object {
	}

	public class Font : Object {
	}

	public class TextAsset : Object {
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	public class TextMesh : Component {
		[SerializeField] string m_Text = "";
		[SerializeField] Color m_Color = Color.white;
		public string text { get { return m_Text; } set { m_Text = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}
}
