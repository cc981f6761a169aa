using System;

namespace IXNODEX.Com.KCP.Commands
{
    public class SICS_WS_Get_Command : KCPReadCommandBase<SICS_WS_Get_Command.AnswerClass>
    {
        public enum SartoriusDraftShieldStatusCodes
        {
            AllDoorsClosed = 0x0,
            RightDoorOpen = 0x1,
            LeftDoorOpen = 0x2,
            UpperDoorOpen = 0x3,
            LeftAndRightDoorsOpen = 0x4,
            LeftAndUpperDoorsOpen = 0x5,
            RightAndUpperDoorsOpen = 0x6,
            AllDoorsOpen = 0x7,
            Error = 0x8,
            DoorsPartiallyOpen = 0x9,
        }

        public SICS_WS_Get_Command()
            : base("WS", startsWithShortCommandName: true)
        {
            MaxRetryCount = 5;
            RetryInterval = TimeSpan.FromSeconds(2);
        }

        protected override void ParseParameters(string statusCode, string[] parameters)
        {
            // No commandspecific parameters to parse because everything has to be done in the
            // statuscode, see below....
        }

        protected override void ParseSaveStatusCode(string statusCode)
        {
            Answer.Status = KCPAnswerStatusCodes.Ack;

            // IMPORTANT: Sartorius return the status in the statuscode as decimal number.
            // So you have to parse it directly here before the ParseParameters method is called.
            Answer.DoorStatus = Helper.Enums.EnumFromNum<SartoriusDraftShieldStatusCodes>(int.Parse(statusCode));
        }

        public new class AnswerClass : KCPCommandBase<AnswerClass>.AnswerBase
        {
            public SartoriusDraftShieldStatusCodes DoorStatus { get; set; }
        }
    }
}
