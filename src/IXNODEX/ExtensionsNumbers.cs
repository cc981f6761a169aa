using System;

namespace IXNODEX
{
	public static class ExtensionsNumbers
	{

		private const double ApproximationDefaultRelativeTolerance = 1e-09;

		/// <summary>
		/// Is a about equal to b?
		/// </summary>
		public static bool Approximately(this double a, double b)
		{
			return a.Approximately(b,ApproximationDefaultRelativeTolerance);
		}

		/// <summary>
		/// Is a about equal to b?
		/// </summary>
		public static bool Approximately(this double a, double b, double relTol)
		{
			if (a == 0)
				a = double.Epsilon; // division by zero fallback

			bool rel = Math.Abs((a - b) / a) <= relTol;

			if (rel)
				return true;

			a = Math.Abs(a);
			b = Math.Abs(b);
			if (a <= double.Epsilon)
				return b <= double.Epsilon;

			return false;
		}

		public static bool ApproximatelySmallerEqual(this double a, double b)
		{
			return a.ApproximatelySmallerEqual(b, ApproximationDefaultRelativeTolerance);
		}

		public static bool ApproximatelySmallerEqual(this double a, double b, double relTol)
		{
			if (a.Approximately(b, relTol))
				return true;
			return a <= b;
		}

		public static bool ApproximatelyGreaterEqual(this double a, double b)
		{
			return a.ApproximatelyGreaterEqual(b, ApproximationDefaultRelativeTolerance);
		}

		public static bool ApproximatelyGreaterEqual(this double a, double b, double relTol)
		{
			if (a.Approximately(b, relTol))
				return true;
			return a >= b;
		}

		/// <summary>
		/// Zero test with no tolerance beyond double.Epsilon, as UnitValue.Is0 does.
		/// </summary>
		public static bool Is0(this double a)
		{
			return Math.Abs(a) <= double.Epsilon;
		}

		/// <summary>
		/// Inclusive range test: a equal to either bound counts as between.
		/// </summary>
		public static bool Between(this double a, double minInkl, double maxInkl)
		{
			return a >= minInkl && a <= maxInkl;
		}

		/// <summary>
		/// False for int.MinValue, the mark of an unset int such as UnitValue.Digits.
		/// </summary>
		public static bool IsValid(this int i)
		{
			return Constants.IsValid(i);
		}

		/// <summary>
		/// Bit bitIndex of b, 0 being the least significant bit.
		/// </summary>
		public static bool GetBit(this byte b, int bitIndex)
		{
			return (b & (1 << bitIndex)) != 0;
		}

		/// <summary>
		/// The bits from bitIndexStart to bitIndexEnd, both included (0 = least significant, the
		/// two may come in either order), shifted down so the lower one becomes bit 0:
		/// 0xB4 (1011 0100) with 2 and 4 gives 5 (101).
		/// </summary>
		public static byte GetBits(this byte b, int bitIndexStart, int bitIndexEnd)
		{
			int low = Math.Min(bitIndexStart, bitIndexEnd);
			int count = Math.Abs(bitIndexEnd - bitIndexStart) + 1;
			return (byte)((b >> low) & ((1 << count) - 1));
		}

	}
}
