/*
 * Read-only contract for a table header, exposing its text as Value.
 */
using System;

namespace IXNODEX {
    public interface ITableHeader {
        String Value { get; }
    }
}
