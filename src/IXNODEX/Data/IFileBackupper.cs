/*
 * Contract for making a backup, returning a FileInfo that describes the result.
 */
using System.IO;

namespace IXNODEX.Data {
    public interface IFileBackupper {
        FileInfo DoBackup();
    }
}
