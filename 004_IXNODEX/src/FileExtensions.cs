/*
 * Holds file extensions as string constants in two forms per type: the bare name, and the same
 * name with a leading dot, which is the form Path.GetExtension returns. All are lowercase, so
 * comparing them with file names written in another case needs a case-insensitive comparison.
 */
namespace IXNODEX
{
    public static class FileExtensions
    {
        #region Documents: doc,...
        public const string doc = "doc";
        public const string _doc = ".doc";
        public const string docx = "docx";
        public const string _docx = ".docx";
        public const string docm = "docm";
        public const string _docm = ".docm";
        #endregion

        #region Documents: xls,...
        public const string xls = "xls";
        public const string _xls = ".xls";
        public const string xlsx = "xlsx";
        public const string _xlsx = ".xlsx";
        public const string xlsm = "xlsm";
        public const string _xlsm = ".xlsm";
        #endregion

        #region Documents: pdf,...
        public const string pdf = "pdf";
        public const string _pdf = ".pdf";
        #endregion

        #region Archives: zip,...
        /// <summary>
        /// Each group pairs a bare and a dotted form, so a new type needs both constants.
        /// </summary>
        public const string zip = "zip";
        public const string _zip = ".zip";
        #endregion

        #region Data (text): txt,...
        public const string txt = "txt";
        public const string _txt = ".txt";
        #endregion
    }
}
