using IXNODEX.BalanceConnection.DataHandling;

namespace IXNODEX.BalanceConnection.OutputPatterns
{
}
