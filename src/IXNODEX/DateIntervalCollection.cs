/*
 * A list whose elements are DateIntervalCollection instances; adds no members.
 */
using System.Collections.Generic;

namespace IXNODEX {
    public class DateIntervalCollection : List<DateIntervalCollection> {    }
}
