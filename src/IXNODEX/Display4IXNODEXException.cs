/*
 * An argument exception subtype that only passes a message to its base.
 */
namespace IXNODEX
{
	public class Display4IXNODEXException : IXNODEXArgumentException
	{
		/// <summary>
        /// 
        /// </summary>
		/// <param name="msg"></param>
		public Display4IXNODEXException(string msg) : base(msg) { }
	}
}
