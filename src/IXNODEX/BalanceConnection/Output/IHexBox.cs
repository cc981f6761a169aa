/*
 * Declares a single void method that accepts a byte array; implementers define how it is handled.
 */
namespace IXNODEX.BalanceConnection.Output
{
    public interface IHexBox
    {
        void AppendScrollAsync(byte[] bytes);
    }
}
