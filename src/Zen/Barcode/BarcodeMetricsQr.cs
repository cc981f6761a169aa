using System;


namespace Zen.Barcode
{
    /// <summary>
    /// Qr barcode specific metrics.
    /// </summary>
    public class BarcodeMetricsQr : BarcodeMetrics2d
    {
        #region Public Properties
        /// <summary>
        /// Gets or sets qr code version.
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// Gets or sets encode mode.
        /// </summary>
        public QrEncodeMode EncodeMode { get; set; }

        /// <summary>
        /// Gets or sets error correction.
        /// </summary>
        public QrErrorCorrection ErrorCorrection { get; set; }
        #endregion
    }
}
