/*
 * Shows an e-mail in a UI, optionally with a template and language.
 */
namespace IXNODEX
{
	public interface IEMailGUIProvider
	{
		bool ShowGUIForEMail(EMail email);
		bool ShowGUIForEMail(EMail email, string templateName, string languageShort);
	}
}
