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

	}
}
