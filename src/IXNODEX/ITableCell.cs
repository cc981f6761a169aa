/*
 * Read-only contract for a table cell, exposing its text as Value.
 */
using System;

namespace IXNODEX {
    public interface ITableCell {
        String Value { get; }
    }
}
