
namespace IXNODEX.BalanceConnection.OutputPatterns
{
}
