/*
 * Describes a string-keyed item collection that a chooser can filter, look up, add to and delete
 * from. CanAdd and CanDelete report which edits are offered.
 */
using System.Collections.Generic;

namespace IXNODEX{
    public interface IStringSelectableCollection{
        bool CanAdd { get; }
        bool CanDelete { get; }
        bool HasInternalFilter { get; }
        bool Multiline { get; set; }
        IEnumerable<IStringSelectable> GetData(string filterString = null);
        void Add(IStringSelectable v);
        IStringSelectable Get(string s);
        void Delete(string s);
        /// <summary>
        /// The IStringSelectable built here from text has the type that Add accepts.
        /// </summary>
        IStringSelectable GetNewFromString(string s);
    }
}
