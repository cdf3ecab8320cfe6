/*
 * Fetches Rewired player 0 lazily and checks every frame that it still has a joystick, custom
 * controller or keyboard. When it has none, the game is paused.
 */
using UnityEngine;
using Rewired;

public class InputManager : MonoBehaviour
{
	private static Rewired.Player s_Controller;

	public static Rewired.Player Controller
	{
		get
		{
			if (s_Controller == null)
			{
				s_Controller = ReInput.players.GetPlayer(0);
			}
			return s_Controller;
		}
	}

	private void Update()
	{
		// make sure player exists
		Rewired.Player controller = Controller;
		if (controller != null)
		{
			// ensure a device exists.
			if (controller.controllers.joystickCount + controller.controllers.customControllerCount + (controller.controllers.hasKeyboard ? 1 : 0) == 0)
			{
				// Clearing the cache makes the next Controller access fetch the player again.
				s_Controller = null;
				show_disconnection_screen();
			}
		}
	}

	private void show_disconnection_screen()
	{
		UIController.Pause();
	}
}
