using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// A scenario of an output port: the command sequence it runs for packages made by one of
    /// TemplateNames.
    /// </summary>
    public class OutputTrigger : IOutputTrigger
    {
        public Guid ID { get; set; } = Guid.NewGuid();
        public int Ordering { get; set; }
        public string Description { get; set; }
        public List<string> TemplateNamesList { get; set; } = new List<string>();
        IList<string> IOutputTrigger.TemplateNames => TemplateNamesList;

        [XmlIgnore]
        public IBCCommandContext CommandContext { get; set; }
        [XmlIgnore]
        public IBCCommandSequence CommandSequence { get; set; }

        public IOutputTrigger DeepClone()
        {
            var clone = (OutputTrigger)MemberwiseClone();
            clone.TemplateNamesList = TemplateNamesList.ToList();
            return clone;
        }
    }
}
