/// <summary>
/// One-byte directions; among the four horizontal ones, adding 2 modulo 4 gives the opposite
/// direction.
/// </summary>
public enum BlockDirection : byte
{
	Z_PLUS = 0,
	X_PLUS = 1,
	Z_MINUS = 2,
	X_MINUS = 3,
	Y_MINUS = 4,
	Y_PLUS = 5
}
