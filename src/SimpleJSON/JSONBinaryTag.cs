/*
 * Tags marking which node or value kind follows in binary JSON, numbered 1 to 7.
 */

namespace SimpleJSON
{
	public enum JSONBinaryTag
	{
		Array      = 1,
		Class      = 2,
		Value      = 3,
		IntValue   = 4,
		DoubleValue= 5,
		BoolValue  = 6,
		FloatValue = 7,
	}
}
