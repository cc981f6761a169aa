/*
 * Constant file-extension strings, most of them in pairs: the bare form such as "pdf" and the
 * underscore-named dotted form such as ".pdf". Callers can compare against either the bare
 * extension or the dotted suffix that Path.GetExtension returns.
 */
namespace IXNODEX
{
	public static class FileExtensions
	{
		public const string bak = "bak"; public const string _bak = ".bak";
		public const string png = "png"; public const string _png = ".png";
		public const string htm = "htm"; public const string _htm = ".htm";
		public const string imp = "imp"; public const string _imp = ".imp";
		public const string doc = "doc"; public const string _doc = ".doc";
		public const string docx = "docx"; public const string _docx = ".docx";
		public const string docm = "docm"; public const string _docm = ".docm";
		public const string xls = "xls"; public const string _xls = ".xls";
		public const string xlsx = "xlsx"; public const string _xlsx = ".xlsx";
		public const string xlsm = "xlsm"; public const string _xlsm = ".xlsm";
		public const string pdf = "pdf"; public const string _pdf = ".pdf";
		public const string zip = "zip"; public const string _zip = ".zip";
		public const string txt = "txt"; public const string _txt = ".txt";
		public const string kcc = "kcc"; public const string _kcc = ".kcc";
		public const string kcd = "kcd"; public const string _kcd = ".kcd";
		public const string kfd = "kfd"; public const string _kfd = ".kfd";
		public const string kmacd = "kmacd"; public const string _kmacd = ".kmacd";
		public const string kcdb = "kcdb"; public const string _kcdb = ".kcdb";
		public const string xml = "xml"; public const string _xml = ".xml";
		/// <summary>
		/// Only the dotted form exists for eml; there is no bare eml constant to pair with it.
		/// </summary>
		public const string _eml = ".eml";
		public const string log = "log"; public const string _log = ".log";
		public const string dll = "dll"; public const string _dll = ".dll";
	}
}
