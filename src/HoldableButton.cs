/*
 * A button that fires its click event on every frame it is held.
 */
using UnityEngine;
using UnityEngine.UI;

public class HoldableButton : Button {
	public HoldableButton() {}

	public void Update () {
		if (IsPressed()) {
			WhilePressed();
			onClick.Invoke();
		}
	}

	public void WhilePressed () {
	}
}
