/*
 * Names the application programs; Empty is 0, so default(ProgramType) is Empty.
 */
namespace IXNODEX {
    public enum ProgramType {
        Empty,
        BalanceCal,
        VerBal,
        ForceCal,
        MassCal,
        VolCal,
        MACOS,
        WE,
        KundenPortal,
        IQOQPQ,
        BalanceRobot,
        EnvCal,
        WeightRobot
    }
}
