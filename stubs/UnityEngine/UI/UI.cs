// Stand-in for the Unity engine: UnityEngine.UI (uGUI). Nothing draws; the values are kept for the code to read.
using UnityEngine.Events;

namespace UnityEngine.UI {
	public class Graphic : MonoBehaviour {
		static Material defaultMaterial;
		Material mat;
		public Color color = Color.white;
		public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
		public Material material {
			get { return mat ?? (defaultMaterial ?? (defaultMaterial = new Material(Shader.Find("UI/Default")))); }
			set { mat = value; }
		}
		public virtual void SetNativeSize() { }
	}

	public class Text : Graphic {
		public string text = "";
		public TextAnchor alignment;
	}

	public class Image : Graphic {
		public Sprite sprite;
		public float fillAmount = 1f;
		public bool preserveAspect;
		public override void SetNativeSize() {
			if (sprite == null || rectTransform == null) return;
			rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}

	public class RawImage : Graphic {
		public Texture texture;
		public override void SetNativeSize() {
			if (texture == null || rectTransform == null) return;
			rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
		}
	}

	public class Button : MonoBehaviour {
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class ScrollRect : MonoBehaviour {
		public bool horizontal = true, vertical = true;
		public Vector2 velocity;
	}

	public class LayoutElement : MonoBehaviour {
		public float preferredWidth = -1f, preferredHeight = -1f;
	}
	public class ContentSizeFitter : MonoBehaviour { }
	public abstract class LayoutGroup : MonoBehaviour { }
}
