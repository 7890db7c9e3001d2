// Replacement for the Rewired input plug-in (paid, not served): players read the actions that the
// host presses or holds, and the controller of the last input is kept.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public enum ControllerType { Keyboard, Mouse, Joystick }

	public class Player
	{
		/// <summary>True in the frame after the host pressed the action.</summary>
		public bool GetButtonDown(string actionName) { return ReInput.pressed.TryGetValue(actionName, out int frame) && frame == Time.frameCount; }
		public float GetAxis(string actionName) { return ReInput.axes.TryGetValue(actionName, out float value) ? value : 0; }
	}

	public static class ReInput
	{
		internal static readonly Dictionary<string, int> pressed = new Dictionary<string, int>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static ControllerType lastActive = ControllerType.Keyboard;

		public static PlayerHelper players { get; } = new PlayerHelper();
		public static ControllerHelper controllers { get; } = new ControllerHelper();

		public class PlayerHelper
		{
			readonly Dictionary<int, Player> list = new Dictionary<int, Player>();
			readonly Player system = new Player();
			public Player GetPlayer(int playerId) { return list.TryGetValue(playerId, out Player p) ? p : list[playerId] = new Player(); }
			public Player GetSystemPlayer() { return system; }
		}

		public class ControllerHelper
		{
			public ControllerType GetLastActiveControllerType() { return lastActive; }
		}

		/// <summary>Host: presses an action for every player; it is down during the next frame.</summary>
		public static void Press(string actionName, ControllerType controller)
		{
			pressed[actionName] = Time.frameCount + 1;
			lastActive = controller;
		}

		/// <summary>Host: holds an axis at a value until it is held at another.</summary>
		public static void Hold(string actionName, float value, ControllerType controller)
		{
			axes[actionName] = value;
			lastActive = controller;
		}

		internal static void UseController(ControllerType controller) { lastActive = controller; }

		internal static void Reset()
		{
			pressed.Clear();
			axes.Clear();
			lastActive = ControllerType.Keyboard;
		}
	}
}
