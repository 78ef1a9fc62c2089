using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The level's touch input: a tap, pressed and let go during play, not paused and not over UI,
/// launches the long jump, shoots or lets go of the rope and collects tapped collectibles. A tap
/// that began during the camera tour or a tutorial step is theirs alone.
/// </summary>
public class TouchGestures : MonoBehaviour {

	PlayerController player;
	LevelController lc;
	CollectiblesManager collectibles;
	bool tapStarted;

	public void InitPlayerController () {
		player = FindObjectOfType<PlayerController>();
		lc = FindObjectOfType<LevelController>();
		collectibles = FindObjectOfType<CollectiblesManager>();
	}

	void Update () {
		if (!player || !lc) {
			return;
		}
		if (Input.GetButtonDown("Fire1")) {
			tapStarted = LevelController.gameState == LevelController.GameState.play && !lc.paused && !EventSystem.current.IsPointerOverGameObject();
		}
		if (Input.GetButtonUp("Fire1") && tapStarted) {
			tapStarted = false;
			if (LevelController.gameState != LevelController.GameState.play || lc.paused) {
				return;
			}
			if (lc.longJumpMode) {
				lc.LaunchPlayer();
			}
			if (player.controlEnabled) {
				player.ShootRope(Input.mousePosition.x, Input.mousePosition.y);
			}
			if (collectibles) {
				collectibles.TapScreen(Input.mousePosition);
			}
		}
	}
}
