/*
 * Abstract parameter base whose constructor stores the given name unchecked, including null.
 */
namespace IXNODEX.BalanceConnection.Com
{
    public abstract class KCPCommandBaseParameter
    {
        public string Name { get; set; }

        public KCPCommandBaseParameter(string name)
        {
            Name = name;
        }
    }
}
