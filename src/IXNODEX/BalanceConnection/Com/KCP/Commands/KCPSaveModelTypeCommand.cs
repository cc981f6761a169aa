/*
 * Writes a model type using "JDT", the same name KCPReadModelTypeCommand reads. ModelType is sent
 * as its only string parameter.
 */
using System.Collections.Generic;

namespace IXNODEX.BalanceConnection.Com.KCP.Commands
{
    public class KCPSaveModelTypeCommand : KCPCommandBaseWithAck
    {
        public string ModelType { get; set; }

        public KCPSaveModelTypeCommand(string modelType)
            : base("JDT", true)
        {
            ModelType = modelType;
        }

        protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
        {
            // The string parameter gets the flag true here, whereas the IP set command passes
            // false.
            yield return new KCPCommandBaseParameterString("ModelType", this.ModelType, true);
        }
    }
}
