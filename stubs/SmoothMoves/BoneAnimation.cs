// Stand-in for SmoothMoves' BoneAnimation (2D bone animation): bones are child transforms and the
// clips play on the Animation component beside it.
using UnityEngine;

namespace SmoothMoves {
	public class BoneAnimation : MonoBehaviour {
		public bool updateColors;

		public AnimationState this[string clipName] {
			get { return GetComponent<Animation>()[clipName]; }
		}

		public Transform GetBoneTransform(string boneName) {
			return FindBone(transform, boneName);
		}

		static Transform FindBone(Transform parent, string boneName) {
			for (int i = 0; i < parent.childCount; i++) {
				Transform child = parent.GetChild(i);
				if (child.name == boneName) return child;
				Transform found = FindBone(child, boneName);
				if (found != null) return found;
			}
			return null;
		}

		public void CrossFade(string clipName) {
			GetComponent<Animation>().CrossFade(clipName);
		}

		public void Stop() {
			GetComponent<Animation>().Stop();
		}

		// Replaces the original material with the swap material on this object's renderers.
		public void SwapMaterial(Material original, Material swap) {
			foreach (Renderer r in GetComponentsInChildren<Renderer>()) {
				if (r.sharedMaterial == original) r.sharedMaterial = swap;
			}
		}
	}
}
