// Stand-in for Rewired (input): player 0's buttons by action id, pressed and released by the host
// between frames; a button down or up counts in the next frame. The host can unplug the keyboard,
// which leaves no device and no input.
namespace Rewired
{
	public static class ReInput
	{
		public static readonly PlayerHelper players = new PlayerHelper();

		public class PlayerHelper
		{
			readonly Player m_Player = new Player();
			public Player GetPlayer(int playerId) { return playerId == 0 ? m_Player : null; }
		}
	}

	public class Player
	{
		readonly bool[] m_Held = new bool[16];
		readonly int[] m_Down = new int[16], m_Up = new int[16];
		public readonly ControllerHelper controllers = new ControllerHelper();

		bool connected { get { return controllers.hasKeyboard || controllers.joystickCount + controllers.customControllerCount > 0; } }

		public bool GetButton(int actionId) { return connected && m_Held[actionId]; }
		public bool GetButtonDown(int actionId) { return connected && m_Down[actionId] == UnityEngine.Time.frameCount; }
		public bool GetButtonUp(int actionId) { return connected && m_Up[actionId] == UnityEngine.Time.frameCount; }

		public void Press(int actionId)
		{
			if (!m_Held[actionId])
				m_Down[actionId] = UnityEngine.Time.frameCount + 1;
			m_Held[actionId] = true;
		}

		public void Release(int actionId)
		{
			if (m_Held[actionId])
				m_Up[actionId] = UnityEngine.Time.frameCount + 1;
			m_Held[actionId] = false;
		}

		public class ControllerHelper
		{
			public int joystickCount { get; set; }
			public int customControllerCount { get; set; }
			public bool hasKeyboard { get; set; } = true;
		}
	}
}
