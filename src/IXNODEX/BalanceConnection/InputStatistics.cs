using System.Windows.Forms;

namespace IXNODEX.BalanceConnection
{
    /// <summary>
    /// Bereitstellung von Statistikdaten
    /// </summary>
    public class InputStatistics
    {
        public long PackagesReceived { get; set; }

        public long PackagesErroneousReceived { get; set; }

        public long BytesReceived { get; set; }

        public long BytesSent { get; set; }

        public long PackagesSent { get; set; }

        public void Reset()
        {
            PackagesReceived = 0;
            PackagesErroneousReceived = 0;
            BytesReceived = 0;
            BytesSent = 0;
            PackagesSent = 0;
        }

        /// <summary>
        /// Updates recorded input statistics
        /// </summary>
        /// <param name="package">Package that has been received</param>
        public void RecordPackage(PipelinePackage package)
        {
            if (package.RawData != null)
            {
                BytesReceived += package.RawData.Length;
            }
            if (package.IsParsed)
                PackagesReceived++;
            else
                PackagesErroneousReceived++;
        }

        /// <summary>
        /// Updates recorded output statistics
        /// </summary>
        /// <param name="rawData">Data that has been sent</param>
        public void RecordSend(RawData rawData)
        {
            BytesSent += rawData.Length;
            PackagesSent++;
        }
    }
}
