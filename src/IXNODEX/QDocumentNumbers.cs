/*
 * Holds document number strings as constants. Being const, they are compiled into each calling
 * assembly, so a change needs those callers rebuilt.
 */
namespace IXNODEX {
    public static class QDocumentNumbers {
        public const string QXCG100DE = "QXCG100DE";
        public const string QXCG100EN = "QXCG100EN";
        public const string QXCG100FR = "QXCG100FR";
        public const string QXC298 = "QXC298";
        public const string KCPBA = "KCP-BA";
    }
}
