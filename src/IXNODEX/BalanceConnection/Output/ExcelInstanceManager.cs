using System.Collections.Generic;

namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// An Excel output port known by an ID, so that a command step of another output or of a
    /// trigger can name the Excel port it works on.
    /// </summary>
    public class ExcelInstance
    {
        public ExcelInstance(IOutputPort output, string id)
        {
            ExcelOutputPort = (ExcelOutputPort)output;
            ID = id;
        }

        public string ID { get; }

        public ExcelOutputPort ExcelOutputPort { get; }
    }

    /// <summary>
    /// The Excel output ports added in this session, by their ID.
    /// </summary>
    public static class ExcelInstanceManager
    {
        private static readonly Dictionary<string, ExcelInstance> _instances = new Dictionary<string, ExcelInstance>();

        public static void addInstance(ExcelInstance instance)
        {
            lock (_instances)
                _instances[instance.ID] = instance;
        }

        /// <summary>The instance of that ID, or null.</summary>
        public static ExcelInstance getInstance(string id)
        {
            lock (_instances)
                return id != null && _instances.TryGetValue(id, out var instance) ? instance : null;
        }
    }
}
