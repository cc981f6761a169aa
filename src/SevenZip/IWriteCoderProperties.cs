/*
 * Writes coder properties to a Stream supplied by the caller.
 */
using System.IO;

namespace SevenZip {
    public interface IWriteCoderProperties {
        void WriteCoderProperties(Stream outStream);
    }
}
