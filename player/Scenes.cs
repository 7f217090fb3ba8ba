// The build's scene list and prefabs, as the Unity player would have them.
using UnityEngine;

namespace Player {
	public static class Scenes {
		public static void Register() {
			// The project's gravity, in the game's units: a ninja falling from its line leaves the screen (y -400) in about a second.
			Physics.gravity = new Vector3(0f, -800f, 0f);
			Prefabs.Register();
			Headless.RegisterScene("Loading", LoadingScene.Build);
			Headless.RegisterScene("Game", GameScene.Build);
		}
	}
}
