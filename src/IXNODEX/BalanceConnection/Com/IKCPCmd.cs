/*
 * Describes one KCP command: its short and long name, the parameter list, the bytes an ASCII
 * answer starts with, the answer object, and the timeout and retry count and interval used when
 * sending it.
 */
using IXNODEX.BalanceConnection.Com.KCP.Commands;
using System;
using System.Collections.Generic;

namespace IXNODEX.BalanceConnection.Com
{
    public interface IKCPCmd
    {
        IKCPCmdAnswer Answer { get; }
        string ShortCommand { get; }
        byte[] AnswerASCIIStartBytes { get; }
        string LongCommand { get; }
        IList<KCPCommandBaseParameter> GetParameters();
        TimeSpan Timeout { get; }
        int MaxRetryCount { get; }
        TimeSpan RetryInterval { get; }
    }
}
