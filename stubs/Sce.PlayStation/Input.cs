// Stand-in for the PlayStation Mobile SDK runtime (Sce.PlayStation.Core.Input): the pad and the touch
// panel report the state the program last gave them through SetData.
using System;
using System.Collections.Generic;

namespace Sce.PlayStation.Core.Input
{
	[Flags]
	public enum GamePadButtons
	{
		Left = 1 << 0, Up = 1 << 1, Right = 1 << 2, Down = 1 << 3, Square = 1 << 4, Triangle = 1 << 5,
		Circle = 1 << 6, Cross = 1 << 7, Start = 1 << 8, Select = 1 << 9, L = 1 << 10, R = 1 << 11,
		Enter = 1 << 17, Back = 1 << 18,
	}

	public struct GamePadData
	{
		public GamePadButtons Buttons, ButtonsDown, ButtonsUp, ButtonsPrev;
		public bool Skip;
		public float AnalogLeftX, AnalogLeftY, AnalogRightX, AnalogRightY;
	}

	public static class GamePad
	{
		private static readonly Dictionary<int, GamePadData> sGiven = new Dictionary<int, GamePadData>();
		private static readonly Dictionary<int, GamePadButtons> sPolled = new Dictionary<int, GamePadButtons>();

		/// <summary>Sets what the pad of this device reports from the next poll on, sticks included.</summary>
		public static void SetData(int deviceIndex, GamePadButtons buttons, bool skip = false,
		                           float analogLeftX = 0, float analogLeftY = 0, float analogRightX = 0, float analogRightY = 0)
		{
			sGiven[deviceIndex] = new GamePadData { Buttons = buttons, Skip = skip, AnalogLeftX = analogLeftX,
			                                        AnalogLeftY = analogLeftY, AnalogRightX = analogRightX, AnalogRightY = analogRightY };
		}

		public static GamePadData GetData(int deviceIndex)
		{
			GamePadData data;
			GamePadButtons prev;
			sGiven.TryGetValue(deviceIndex, out data);
			sPolled.TryGetValue(deviceIndex, out prev);
			data.ButtonsPrev = prev;
			data.ButtonsDown = data.Buttons & ~prev;
			data.ButtonsUp = prev & ~data.Buttons;
			sPolled[deviceIndex] = data.Buttons;
			return data;
		}
	}

	public enum TouchStatus { None, Down, Up, Move, Canceled }

	/// <summary>One finger; X and Y run from -0.5 to 0.5 across the panel, from its top-left.</summary>
	public struct TouchData
	{
		public int ID;
		public TouchStatus Status;
		public float X, Y;
		public bool Skip;
	}

	public static class Touch
	{
		private static readonly Dictionary<int, TouchData[]> sGiven = new Dictionary<int, TouchData[]>();

		public static void SetData(int deviceIndex, params TouchData[] data)
		{
			sGiven[deviceIndex] = data;
		}

		public static List<TouchData> GetData(int deviceIndex)
		{
			TouchData[] data;
			return sGiven.TryGetValue(deviceIndex, out data) ? new List<TouchData>(data) : new List<TouchData>();
		}
	}
}
