/*
 * Reads and writes a model-type string through one "JDT" command name. The read command copies the
 * first answer parameter into ModelType. The save command sends the stored ModelType as its single
 * parameter.
 */
using System.Collections.Generic;

namespace IXNODEX.Com.KCP.Commands
{
    public class KCPReadModelTypeCommand : KCPReadCommandBase<KCPReadModelTypeCommand.AnswerClass>
    {
        public KCPReadModelTypeCommand()
            : base("JDT", startsWithShortCommandName: true)
        {
        }

        /// <summary>
        /// Reads parameters[0] without checking Answer.Status, so every parsed answer, whatever its
        /// status, must carry at least one parameter.
        /// </summary>
        protected override void ParseParameters(string statusCode, string[] parameters)
        {
            Answer.ModelType = parameters[0];
        }

        public new class AnswerClass : KCPCommandBase<AnswerClass>.AnswerBase
        {
            public string ModelType { get; set; }
        }
    }

    public class KCPSaveModelTypeCommand : KCPCommandBaseWithAck
    {
        public string ModelType { get; set; }

        public KCPSaveModelTypeCommand(string modelType)
            : base("JDT", startsWithShortCommandName: true)
        {
            this.ModelType = modelType;
        }

        /// <summary>
        /// Yields exactly one "ModelType" parameter. A value changed after construction through the
        /// public setter is the one sent.
        /// </summary>
        protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
        {
            yield return new KCPCommandBaseParameterString("ModelType", ModelType, true);
        }
    }
}
