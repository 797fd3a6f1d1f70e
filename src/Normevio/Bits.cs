namespace Normevio
{
	/// <summary>
	/// Bit helpers for the terminal flags (bit 0 Var2, bit 1 Middleware).
	/// </summary>
	public static class Bits
	{
		public static bool IsBitSetTo1(this int value, int bit)
		{
			return (value & (1 << bit)) != 0;
		}

		public static int SetBitTo1(this int value, int bit)
		{
			return value | (1 << bit);
		}
	}
}
