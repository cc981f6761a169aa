/*
 * Signature for log callbacks that receive a LogPriority and the message text.
 */
using System;

namespace IXNODEX{
    public delegate void LogActionDelegate(LogPriority priority, String msg);
}
