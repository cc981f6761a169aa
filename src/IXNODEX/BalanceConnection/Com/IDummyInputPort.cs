using System.Text;

namespace IXNODEX.BalanceConnection.Com
{
    /// <summary>
    /// Interface für einen Dummy-Input oder Output - Port
    /// </summary>
    public interface IDummyInputPort : IBCComPort
    {
        void ReceiveData(string data, Encoding encoding);
        void ReceiveData(RawData data);
    }
}
