using System;

namespace IXNODEX
{
    /// <summary>
    /// Holds the arguments that were sent to the single instance app
    /// </summary>
    public class ArgumentsReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// The arguments that are sent
        /// </summary>
        public string[] Args { get; set; }
    }
}
