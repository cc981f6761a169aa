/*
 * Outcome of a test; Passed is 0 and so the default value.
 */
using IXNODEX;

namespace IXNODEX {
    public enum TestStatus {
        Passed,
        Failed,
        Unknown
    }
}
