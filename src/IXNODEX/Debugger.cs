/*
 * Breaks into an attached debugger in DEBUG builds; the Conditional attribute removes calls to
 * these methods when DEBUG is undefined.
 */
using System.Diagnostics;

namespace IXNODEX
{
	public static class Debugger
	{
		
		[Conditional("DEBUG"), DebuggerStepThrough, DebuggerHidden]
		public static void Break() {
			if (BreakEnabled)
			{
				// With no debugger attached, breaking turns off until BreakEnabled is set again.
				if (System.Diagnostics.Debugger.IsAttached)
					System.Diagnostics.Debugger.Break();
				else
					BreakEnabled = false;
			}
		}

		[Conditional("DEBUG"), DebuggerStepThrough, DebuggerHidden]
		public static void BreakIf(bool condition)
		{
			if (condition) Break();
		}
		
		public static bool BreakEnabled = true;
	}
}
