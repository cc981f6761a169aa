/*
 * Identity, language, subject, body, reply address, and HTML and footer switches of an e-mail
 * template.
 */
namespace IXNODEX
{
	public interface IBaseEMailTemplate
	{
		string Name { get; }
		string LanguageShort { get; }
		string CommonCode { get; set; }
		string Subject { get; set; }
		string Message { get; set; }
		string ReplyTo { get; set; }
		bool IsBodyHTML { get; set; }
		bool AppendFooter { get; set; }
	}
}
