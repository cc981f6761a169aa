using DravoTo.Expression;

namespace IXNODEX {
    public interface IStringDBMappable<T> {
        string ToDBString();
        T TypedClone();
    }
}
