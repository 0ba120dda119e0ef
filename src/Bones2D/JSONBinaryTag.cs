/*
 * Seven numeric tags, valued one through seven, naming kinds of binary JSON entries.
 */
using System;

namespace Bones2D
{
	public enum JSONBinaryTag
	{
		Array = 1,
		Class = 2,
		Value = 3,
		IntValue = 4,
		DoubleValue = 5,
		BoolValue = 6,
		FloatValue = 7,
	}
}
