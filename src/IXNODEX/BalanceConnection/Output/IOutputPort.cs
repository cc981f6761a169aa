/*
 * Disposable output pipeline element that can be closed, with reopening allowed by default, and
 * checked for its PortState.
 */
using IXNODEX.BalanceConnection.Com;
using IXNODEX.Com;
using System;

namespace IXNODEX.BalanceConnection.Output
{
    public interface IOutputPort : IOutputPipelineElement, IDisposable
    {
        Result Close(bool allowReopen = true);
        PortState Check();
    }
}
