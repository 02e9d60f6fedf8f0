/*
 * Defines pad input as bit flags that combine into one value, e.g. Left | Cross = 1 + 128 = 129.
 * Bits 12 to 16, 19 to 23 and 31 are unassigned.
 */
using System;

namespace Alvanix.rLib
{
	/// <summary>
	/// 入力の状態
	/// </summary>
	[Flags]
	public enum rPadState
	{
		Left = 1 << 0,
		Up = 1 << 1,
		Right = 1 << 2,
		Down = 1 << 3,
		Square = 1 << 4,
		Triangle = 1 << 5,
		Circle = 1 << 6,
		Cross = 1 << 7,
		Start = 1 << 8,
		Select = 1 << 9,
		L = 1 << 10,                   
		R = 1 << 11,                    
		Enter = 1 << 17,
		Back = 1 << 18,
		Dammy1 = 1 << 24,    
		Dammy2 = 1 << 25,    
		Dammy3 = 1 << 26,
		Dammy4 = 1 << 27,
		Dammy5 = 1 << 28,
		Dammy6 = 1 << 29,
		Dammy7 = 1 << 30,
	}

}
