/*
 * Brackets changes with BeginUpdate and EndUpdate; IsUpdating reports the current state.
 */
namespace IXNODEX{
    public interface IUpdateable{
        void BeginUpdate();        
        void EndUpdate();
        bool IsUpdating { get; }
    }
}
