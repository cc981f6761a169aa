/*
 * Lists paper size and sheet layout choices for printing. NotSet is 0, so an unassigned field
 * means no format was chosen.
 */
namespace IXNODEX {
    public enum PrintFormats {
        NotSet,
        SingleA3,
        SingleA4,
        SingleA5,
        DoubleLongA3,
        DoubleLongA4,
        DoubleLongA5,
        DoubleShortA3,
        DoubleShortA4,
        DoubleShortA5,
        BrochureA4,
        BrochureA5
    }
}
