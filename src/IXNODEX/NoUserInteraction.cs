/*
 * Provides a user-interaction object that never shows anything and never waits for input, so code
 * that asks questions can run unattended. Every question returns the default the caller passed in.
 * A selection returns the first item offered. Every display method does nothing. The constructor
 * is private, so callers get the one shared instance through Instance, which creates it on first
 * read.
 */
using System;
using System.Linq;
using System.Drawing;

namespace IXNODEX
{
    /// <summary>
    /// Singleton class for displaying no message when user interaction is not desired
    /// </summary>
    public class NoUserInteraction : IUserInteraction, IMessageDisplay
    {
        private static NoUserInteraction _instance;

        public static NoUserInteraction Instance
        {
            get
            {
                // Created on the first access and reused by every later call.
                if (_instance == null)
                    _instance = new NoUserInteraction();
                return _instance;
            }
        }

        private NoUserInteraction()
        {
        }

        #region IUserInteraction Members

        public IStringSelectable AskForStringSelection(string title, IStringSelectableCollection strings, InputStringValidator validator)
        {
            // Passes null to GetData and takes the first element. An empty collection yields null,
            // and the validator is never called.
            return strings.GetData(null).FirstOrDefault(); //return first item
        }
        /// <summary>
        /// Always false, so callers can check in advance that no person will answer their
        /// questions.
        /// </summary>
        public bool AllowUserInteraction { get { return false; } }

        /// <summary>
        /// The pattern is ignored, and the default is returned even if it would not match the
        /// pattern.
        /// </summary>
        public string AskForInput(string question, string def, string regExPattern)
        {
            return def;
        }

        public string AskForInput(string question, string def, Func<string, bool> predicate = null)
        {
            return def;
        }

        public bool AskYesNo(string question, bool def)
        {
            return def;
        }

        public bool AskErrorContinue(string question, bool def)
        {
            return def;
        }

        /// <summary>
        /// Errors, fatal ones included, are dropped: nothing is thrown and nothing is written.
        /// </summary>
        public void ShowFatalError(string msg)
        {
        }

        public void ShowFatalError(string msg, Exception ex)
        {
        }

        public void ShowError(string msg)
        {
        }

        public void ShowError(string msg, Exception ex)
        {
        }

        public void ShowIXNODEXError(string msg)
        {
        }

        public void ShowWarning(string msg)
        {
        }

        public void ShowInformation(string msg, Color textColor)
        {
        }

        public void ShowInformation(string msg)
        {
        }

        public void ShowDebug(string msg)
        {
        }

        public void ShowModalInformation(string msg)
        {
        }

        public void ShowUnobtrusive(string msg)
        {
        }

        public void ShowUnobtrusive(string msg, MessageType messageType)
        {
        }

        public void ShowUnobtrusive(string msg, MessageType messageType, int timeoutMsec)
        {
        }

        public void ShowImage(Image img)
        {
        }

        #endregion
    }
}
