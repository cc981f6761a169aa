/*
 * Passes coder settings as parallel arrays: each CoderPropID pairs with the object at the same
 * index.
 */
namespace SevenZip {
    public interface ISetCoderProperties {
        void SetCoderProperties(CoderPropID[] propIDs, object[] properties);
    }
}
