using System;

namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// One field of a medical data exchange record, identified by its numeric field ID.
    /// </summary>
    [Serializable]
    public class GDTFieldMapping
    {
        public int FieldID { get; set; }
        public string FieldName { get; set; }
        public string FieldValue { get; set; }
        public bool DecimalPointToggle { get; set; }
    }
}
