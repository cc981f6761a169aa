/*
 * Abstracts user prompts: text input checked by a regex pattern or a predicate, yes/no and
 * continue-after-error questions with defaults, and error display, plus the AllowUserInteraction
 * flag.
 */
using System;

namespace IXNODEX
{
    public interface IUserInteraction
    {
        string AskForInput(string question, string def, string regExPattern);
        /// <summary>
        /// Because predicate defaults to null, this overload can be called with only a question and
        /// a default.
        /// </summary>
        string AskForInput(string question, string def, Func<string, bool> predicate = null);

        bool AskYesNo(string question, bool def);

        bool AskErrorContinue(string question, bool def);

        bool AllowUserInteraction { get; }

        void ShowError(string msg);
        void ShowError(string msg, Exception ex);
    }
}
