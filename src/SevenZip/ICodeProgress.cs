/*
 * Callback for coder progress, receiving the input and output sizes as longs.
 */
namespace SevenZip {
    public interface ICodeProgress {
        void SetProgress(long inSize, long outSize);
    }
}
