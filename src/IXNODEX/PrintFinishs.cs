/*
 * Lists finishing options for a print job, combining staples and punches; None is 0 and the
 * default.
 */
namespace IXNODEX {
    public enum PrintFinishs {
        None,
        StapleTopLeft,
        StapleLeftTwoTimes,
        PunchTwoTimes,
        PunchFourTimes,
        StapleTopLeftPunchTwoTimes,
        StapleTopLeftPunchFourTimes,
        StapleLeftTwoTimesPunchFourTimes,
        Brochure
    }
}
