/*
 * Holds English text for message box captions and prompts as public static strings that any code
 * in the program can read.
 */
namespace IXNODEX.BalanceConnection.GUI
{
    public static class MessageBoxResources
    {
        /// <summary>
        /// These are writable fields, not constants, so any code may reassign one at run time and
        /// every later read sees the new text.
        /// </summary>
        public static string MessageBoxFatalErrorProgramClosed = "Fatal error! The program will be terminated";
        public static string MessageBoxInformation = "Information";
        public static string MessageBoxQuestion = "Question";
        public static string MessageBoxWarning = "Warning";
        public static string MessageBoxError = "Error";
        public static string MessageBoxFatalError = "Fatal Error";
        public static string MessageBoxContinueProcess = "Do you want to continue?";
        public static string MessageBoxInput = "Input";
    }
}
