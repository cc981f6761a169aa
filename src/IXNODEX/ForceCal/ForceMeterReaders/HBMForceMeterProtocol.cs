/*
 * Supplies only the protocol name for the API-based reader; ParseBuffer throws because that reader
 * gets its values through the vendor API and never hands raw bytes over for parsing.
 */

namespace IXNODEX.ForceCal.ForceMeterReaders
{
    public class HBMForceMeterProtocol : ForceMeterProtocol
    {
        public override string Name
        {
            get
            {
                return "HBM API";
            }
        }

        public HBMForceMeterProtocol()
        {
        }

        public override ForceOrMVpVValue ParseBuffer(byte[] bytes, out int parsedBytes)
        {
            throw new IXNODEXNotImplementedException();
        }
    }
}
