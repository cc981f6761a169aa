/*
 * Extends IMessageDisplay with prompts. It offers a choice from a collection checked by a
 * validator, free input checked by a regex pattern or a predicate, yes/no questions with a
 * default, and image display. AllowUserInteraction reports whether interaction is allowed.
 */
using System;
using System.Drawing;
namespace IXNODEX{
    public interface IUserInteraction : IMessageDisplay {
        IStringSelectable AskForStringSelection(string title, IStringSelectableCollection strings, InputStringValidator validator);
        string AskForInput(string question, string def, string regExPattern);
        string AskForInput(string question, string def, Func<string, bool> predicate = null);
        bool AskYesNo(string question, bool def);
        bool AskErrorContinue(string question, bool def);
        bool AllowUserInteraction { get; }
        void ShowImage(Image img);
    }
}
