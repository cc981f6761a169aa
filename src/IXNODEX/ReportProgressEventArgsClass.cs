using System;

namespace IXNODEX
{
    /// <summary>The argument of ReportProgressHandler.</summary>
    public class ReportProgressEventArgs : EventArgs
    {
    }
}
