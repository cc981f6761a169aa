
/*
 * ToDBString returns a string form of the object and TypedClone returns a copy typed as T.
 */
namespace IXNODEX {
    public interface IStringDBMappable<T> {
        string ToDBString();
        T TypedClone();
    }
}
