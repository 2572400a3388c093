// Stand-in for the Rewired input plugin's player and joystick API (Rewired.ReInput, Player,
// Joystick), for controller vibration only. There is no device: ReInput holds the System player
// (no joysticks) and player 0 with one joystick that supports vibration and keeps the motor
// levels it is given, so the game's rumble has a target and tests read it back with GetVibration.
// A level set with a duration drops to 0 once that much real time (Time.realtimeSinceStartup)
// has passed, as Rewired stops the motor itself.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public static class ReInput
	{
		public static readonly PlayerHelper players = new PlayerHelper();

		public sealed class PlayerHelper
		{
			readonly Player _systemPlayer = new Player();
			readonly Player _player = new Player(new Joystick());

			internal PlayerHelper()
			{
			}

			public IList<Player> GetPlayers(bool includeSystemPlayer)
			{
				return includeSystemPlayer ? new List<Player> { _systemPlayer, _player } : new List<Player> { _player };
			}
		}
	}

	public class Player
	{
		public readonly ControllerHelper controllers;

		internal Player(params Joystick[] joysticks)
		{
			controllers = new ControllerHelper(joysticks);
		}

		public sealed class ControllerHelper
		{
			readonly List<Joystick> _joysticks;

			internal ControllerHelper(Joystick[] joysticks)
			{
				_joysticks = new List<Joystick>(joysticks);
			}

			public IList<Joystick> Joysticks { get { return _joysticks.AsReadOnly(); } }
		}
	}

	public sealed class Joystick
	{
		const int MotorCount = 2;

		readonly float[] _levels = new float[MotorCount];
		// When each motor stops by itself; infinity for no time limit.
		readonly float[] _stopTimes = { float.PositiveInfinity, float.PositiveInfinity };

		internal Joystick()
		{
		}

		public bool supportsVibration { get { return true; } }

		public float GetVibration(int motorIndex)
		{
			if (motorIndex < 0 || motorIndex >= MotorCount)
			{
				return 0f;
			}
			if (Time.realtimeSinceStartup >= _stopTimes[motorIndex])
			{
				_levels[motorIndex] = 0f;
				_stopTimes[motorIndex] = float.PositiveInfinity;
			}
			return _levels[motorIndex];
		}

		public void SetVibration(float leftMotorLevel, float rightMotorLevel)
		{
			SetMotor(0, leftMotorLevel, float.PositiveInfinity);
			SetMotor(1, rightMotorLevel, float.PositiveInfinity);
		}

		public void SetVibration(float leftMotorLevel, float rightMotorLevel, float leftMotorDuration, float rightMotorDuration)
		{
			SetMotor(0, leftMotorLevel, leftMotorDuration);
			SetMotor(1, rightMotorLevel, rightMotorDuration);
		}

		public void StopVibration()
		{
			SetVibration(0f, 0f);
		}

		void SetMotor(int motor, float level, float duration)
		{
			_levels[motor] = Mathf.Clamp(level, 0f, 1f);
			_stopTimes[motor] = duration > 0f && !float.IsPositiveInfinity(duration)
				? Time.realtimeSinceStartup + duration
				: float.PositiveInfinity;
		}
	}
}
