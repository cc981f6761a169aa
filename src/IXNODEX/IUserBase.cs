/*
 * Minimal user contract exposing only a read-only UserName.
 */
namespace IXNODEX{
    public interface IUserBase{
        string UserName { get; }
    }
}
