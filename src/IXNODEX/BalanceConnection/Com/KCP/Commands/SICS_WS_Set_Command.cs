using System;
using System.Collections.Generic;

namespace IXNODEX.BalanceConnection.Com.KCP.Commands
{
    public class SICS_WS_Set_Command : KCPCommandBaseWithAck
    {
        public enum SartoriusDraftShieldDoorPositions
        {
            CloseAllDoors = 0, // Schließe alle Türen
            OpenRightDoor = 1, // Öffne rechte Tür
            OpenLeftDoor = 2, // Öffne linke Tür
            OpenTopDoor = 3, // Öffne obere Tür
            OpenLeftAndRightDoors = 4, // Öffne linke und rechte Tür
            OpenLeftAndUpperDoors = 5, // Öffne linke und obere Tür
            OpenRightAndUpperDoors = 6, // Öffne rechte und obere Tür
            OpenAllDoors = 7, // Öffne alle Türen
        }

        public SartoriusDraftShieldDoorPositions DoorStatus { get; private set; }

        public SICS_WS_Set_Command(SartoriusDraftShieldDoorPositions doorStatus)
            : base("WS", true)
        {
            DoorStatus = doorStatus;

            // Max Retrycount von 2, da zuerst einmal ein I Q zurück kommt bzw. Timeout ist
            MaxRetryCount = 2;
            RetryInterval = TimeSpan.FromSeconds(2);
        }

        protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
        {
            yield return new KCPCommandBaseParameterInt("doorStatus", (int)DoorStatus);
        }
    }

    public class SICS_WS_Get_Command : KCPReadCommandBase<SICS_WS_Get_Command.AnswerClass>
    {
        public enum SartoriusDraftShieldStatusCodes
        {
            AllDoorsClosed = 0, // keine Tür offen
            RightDoorOpen = 1, // rechte Tür offen
            LeftDoorOpen = 2, // linke Tür offen
            UpperDoorOpen = 3, // obere Tür offen
            LeftAndRightDoorsOpen = 4, // links + rechts Tür offen
            LeftAndUpperDoorsOpen = 5, // links + oben Tür offen
            RightAndUpperDoorsOpen = 6, // rechts + oben Tür offen
            AllDoorsOpen = 7, // alle Türen offen
            Error = 8, // Error, Türen blockiert
            DoorsPartiallyOpen = 9 // türen teilweise offen
        }

        public SICS_WS_Get_Command()
            : base("WS", true)
        {
            // .. da hier zuerst einmal das WS gesendet wird, ist der Retrycount auf 5 gesetzt um den Status zu bekommen
            MaxRetryCount = 5;
            RetryInterval = TimeSpan.FromSeconds(2);
        }

        protected override void ParseParameters(string statusCode, string[] parameters)
        {
        }

        protected override void ParseSaveStatusCode(string statusCode)
        {
            Answer.Status = KCPAnswerStatusCodes.Ack;
            Answer.DoorStatus = Helper.Enums.EnumFromNum<SartoriusDraftShieldStatusCodes>(Int32.Parse(statusCode));
        }

        public class AnswerClass : KCPCommandBase<AnswerClass>.AnswerBase
        {
            public SartoriusDraftShieldStatusCodes DoorStatus { get; set; }
        }
    }
}
