/*
 * Describes a KCP command: short and long text forms, parameters, expected answer start bytes,
 * timeout and retry settings.
 */
using System;
using System.Collections.Generic;

namespace IXNODEX.Com
{
    public interface IKCPCmd
    {
        IKCPCmdAnswer Answer { get; }

        string ShortCommand { get; }
        byte[]? AnswerASCIIStartBytes { get; }
        string LongCommand { get; }
        IList<KCPCommandBaseParameter> GetParameters();

        TimeSpan Timeout { get; }
        int MaxRetryCount { get; }
        TimeSpan RetryInterval { get; }
    }
}
