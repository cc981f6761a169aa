using System;

namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// A key and value pair kept as plain properties so that it can be serialized.
    /// </summary>
    [Serializable]
    public class SerializableHeader
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
