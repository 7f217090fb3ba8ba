// The build's scene list and prefabs, as the Unity player would have them.
using UnityEngine;

namespace Player {
	public static class Scenes {
		public static void Register() {
			Prefabs.Register();
			Headless.RegisterScene("Loading", LoadingScene.Build);
			Headless.RegisterScene("Game", GameScene.Build);
		}
	}
}
