/*
 * Extension methods on nullable print settings that strip duplex or stapling while keeping the
 * rest of the option, plus a test for whether a finish involves stapling. Null input gives null or
 * false. Values not listed in a switch pass through unchanged.
 */
namespace IXNODEX
{
    public static class PrintFinishsExtensions
    {
        public static PrintFormats? RemoveDuplex(this PrintFormats? format)
        {
            if (!format.HasValue) return null;

            // Both long-edge and short-edge duplex of a paper size collapse to simplex of the same
            // size.
            switch (format.Value)
            {
                case PrintFormats.DoubleLongA3:
                case PrintFormats.DoubleShortA3:
                    return PrintFormats.SingleA3;
                case PrintFormats.DoubleLongA4:
                case PrintFormats.DoubleShortA4:
                    return PrintFormats.SingleA4;
                case PrintFormats.DoubleLongA5:
                case PrintFormats.DoubleShortA5:
                    return PrintFormats.SingleA5;
                default:
                    return format;
            }
        }

        public static PrintFinishs? RemoveStaple(this PrintFinishs? finish)
        {
            if (!finish.HasValue) return null;

            switch (finish.Value)
            {
                case PrintFinishs.StapleTopLeft:
                case PrintFinishs.StapleLeftTwoTimes:
                    return PrintFinishs.None;
                // Punching survives staple removal: a staple-plus-punch finish becomes the plain
                // punch with the same hole count.
                case PrintFinishs.StapleTopLeftPunchTwoTimes:
                    return PrintFinishs.PunchTwoTimes;
                case PrintFinishs.StapleTopLeftPunchFourTimes:
                case PrintFinishs.StapleLeftTwoTimesPunchFourTimes:
                    return PrintFinishs.PunchFourTimes;
                // Brochure has no staple-free counterpart here, so the method throws instead of
                // returning a value.
                case PrintFinishs.Brochure:
                    throw new IXNODEXLogicException("Don't know how to remove staples from brochure.");
                default:
                    return finish;

            }
        }

        public static bool IsStaple(this PrintFinishs? finish)
        {
            if (!finish.HasValue)
            {
                return false;
            }

            switch (finish.Value)
            {
                // Brochure counts as stapling, so a caller that checks IsStaple and then calls
                // RemoveStaple hits the exception for it.
                case PrintFinishs.Brochure:
                case PrintFinishs.StapleLeftTwoTimes:
                case PrintFinishs.StapleTopLeft:
                case PrintFinishs.StapleTopLeftPunchTwoTimes:
                case PrintFinishs.StapleTopLeftPunchFourTimes:
                case PrintFinishs.StapleLeftTwoTimesPunchFourTimes:
                    return true;
                default:
                    return false;
            }
        }
    }
}
