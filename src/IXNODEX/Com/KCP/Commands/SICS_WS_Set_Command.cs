/*
 * Sets the draft shield doors by sending "WS" with one integer that names the door position. The
 * constructor stores the position and sets two retries at two-second intervals.
 */
using System;
using System.Collections.Generic;

namespace IXNODEX.Com.KCP.Commands
{
    public class SICS_WS_Set_Command : KCPCommandBaseWithAck
    {
        /// <summary>
        /// The members run from 0 to 7. The value read back by the matching get command also allows
        /// 8 and 9, which are not valid targets here.
        /// </summary>
        public enum SartoriusDraftShieldDoorPositions
        {
            CloseAllDoors = 0x0,
            OpenRightDoor = 0x1,
            OpenLeftDoor = 0x2,
            OpenTopDoor = 0x3,
            OpenLeftAndRightDoors = 0x4,
            OpenLeftAndUpperDoors = 0x5,
            OpenRightAndUpperDoors = 0x6,
            OpenAllDoors = 0x7,
        }

        public SartoriusDraftShieldDoorPositions DoorStatus { get; private set; }

        public SICS_WS_Set_Command(SartoriusDraftShieldDoorPositions doorStatus)
            : base("WS", startsWithShortCommandName: true)
        {
            this.DoorStatus = doorStatus;
            MaxRetryCount = 2;
            RetryInterval = TimeSpan.FromSeconds(2);
        }

        protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
        {
            // The enum is cast straight to its number, so OpenLeftAndRightDoors is sent as 4 and
            // CloseAllDoors as 0.
            yield return new KCPCommandBaseParameterInt("doorStatus", (int)DoorStatus);
        }
    }
}
