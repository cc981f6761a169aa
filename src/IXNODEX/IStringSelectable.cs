/*
 * Adds to IShortDescable a GetSelectableString method that returns the item's text for
 * string-based selection.
 */
namespace IXNODEX{
    public interface IStringSelectable : IShortDescable {       
        string GetSelectableString();
    }
}
