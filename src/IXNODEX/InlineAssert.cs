/*
 * Throws IXNODEXNotImplementedException carrying msg when o is null.
 */
namespace IXNODEX
{
	public static class InlineAssert
	{
		public static void IsNotNull(object o, string msg)
		{
			if (o == null)
			{
				throw new IXNODEXNotImplementedException(msg);
			}
		}
	}
}
