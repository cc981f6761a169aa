/*
 * Message kinds, and the surface that shows them at every level from fatal error down to debug
 * output, plus modal and unobtrusive variants. Overloads add an exception, a text colour, a
 * MessageType or a timeout.
 */
using System;
using System.Linq;

namespace IXNODEX
{
	/// <summary>
	/// The values are distinct powers of two, from Debug 1 to FatalError 16, unlike LogPriority's 0
	/// to 3. There is no zero member, so default(MessageType) matches no name.
	/// </summary>
	public enum MessageType
	{
		Debug		= 1,
		Information = 2,
		Warning		= 4,
		Error		= 8, 
		FatalError	= 16
	}
	/// <summary>
	/// Something that can display messages of different types.
	/// </summary>
	public interface IMessageDisplay
	{
		/// <summary>
		/// Shows a fatal error with the message given. This should
		/// be called wherever an error occurs so heavily that 
		/// the normal control-flow is no more allowed.
		/// Showing a fatal error means that there is no way
		/// to recover from this or continue normal operation.
		/// </summary>
		void ShowFatalError(string msg);

		/// <summary>
		/// Shows a fatal error with the message given.
		/// </summary>
		/// <param name="ex">Includes the message of the exception
		/// thrown</param>
		void ShowFatalError(string msg, Exception ex);

		/// <summary>
		/// Shows an error message (like bad config)
		/// </summary>
		void ShowError(string msg);

		/// <summary>
		/// Shows an error based on an exception
		/// </summary>
		void ShowError(string msg, Exception ex);

		/// <summary>
		/// Shows an error message given by the IXNODEX team.
		/// (The norm_dev_tt-Tables were not filled correctly)
		/// </summary>
		void ShowIXNODEXError(string msg);

		/// <summary>
		/// Something that very likely caused an error.
		/// </summary>
		void ShowWarning(string msg);

		/// <summary>
		/// Something that should be taken into account
		/// but has no direct effect on error-cases
		/// Implies a specific color
		/// </summary>
		void ShowInformation(string msg, System.Drawing.Color textColor);
		
		/// <summary>
		/// Something that should be taken into account
		/// but has no direct effect on error-cases
		/// </summary>
		void ShowInformation(string msg);

		/// <summary>
		/// A debug message used only for debugging the code(!) to display internal information
		/// </summary>
		void ShowDebug(string msg);

		/// <summary>
		/// An information message that blocks the GUI/UI until it is acknowledged by the user.
		/// </summary>
		void ShowModalInformation(string msg);

		/// <summary>
		/// Special care should be taken when using this function! Parts or the complete information provided to this function might not be shown.
		/// </summary>
		void ShowUnobtrusive(string msg);
		/// <summary>
		/// The unobtrusive overloads build on one another: the message alone, then with a
		/// MessageType, then also with a timeout in milliseconds.
		/// </summary>
		void ShowUnobtrusive(string msg, MessageType messageType);
		void ShowUnobtrusive(string msg, MessageType messageType, int timeoutMsec);
	}
}
