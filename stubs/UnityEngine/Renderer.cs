// Stand-in for the Unity engine: Renderer and its kinds. Nothing draws; the settings are kept.
namespace UnityEngine {
	public class Renderer : Component {
		Material shared, own;
		public bool enabled = true;
		public Material sharedMaterial { get { return own ?? shared; } set { shared = value; own = null; } }
		public Material material {
			get {
				if (own == null) own = shared != null ? new Material(shared) : new Material((Shader)null);
				return own;
			}
			set { shared = value; own = value; }
		}
	}
	public class MeshRenderer : Renderer { }
	public class TrailRenderer : Renderer {
		public float time = 5f, startWidth = 1f, endWidth = 1f;
	}
	public class LineRenderer : Renderer {
		Vector3[] positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position) {
			if (index < 0 || index >= positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
			positions[index] = position;
		}
	}
}
