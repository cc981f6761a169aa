/*
 * Pairs a barcode type with a height in millimetres. The parameterless constructor leaves the type
 * at Code128, the enum's zero value, and the height at 0. The second constructor stores both
 * values unchanged.
 */
using System;

namespace IXNODEX.BalanceConnection.Barcode
{
    public class BarcodeConfiguration
    {
        /// <summary>
        /// Type of the used barcode
        /// </summary>
        public BarcodeTypes BarcodeType { get; set; }


        public int BarcodeHeightMm { get; set; }


        public BarcodeConfiguration() { }


        public BarcodeConfiguration(BarcodeTypes type, int height)
        {
            BarcodeType = type;
            BarcodeHeightMm = height;
        }
    }
}
