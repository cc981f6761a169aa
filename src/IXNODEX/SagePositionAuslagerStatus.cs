/*
 * Two-state status by position: NichtAngefordert is 0 and the default, and Angefordert is 1.
 */
namespace IXNODEX{
    public enum SagePositionAuslagerStatus {
        NichtAngefordert,
        Angefordert,
    }
}
