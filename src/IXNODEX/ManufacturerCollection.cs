/*
 * Exposes a Manufacturer list through IStringSelectableCollection, matching items by their
 * selectable string.
 */
using System;
using System.Collections.Generic;
namespace IXNODEX {

	[Serializable]
    [Obsolete]
    public class ManufacturerCollection : List<Manufacturer>, IStringSelectableCollection {

        public ManufacturerCollection() { }

        #region IStringSelectableCollection Members

        public IEnumerable<IStringSelectable> Data {
            // ConvertAll returns a new list, so the result does not follow later changes to the
            // collection.
            get { return this.ConvertAll<IStringSelectable>(m => m); }
        }

        /// <summary>
        /// Throws InvalidCastException if v is not a Manufacturer.
        /// </summary>
        public void Add(IStringSelectable v) { base.Add((Manufacturer)v); }

        public IStringSelectable Get(string s) {
            return Find(m => m.GetSelectableString() == s);
        }

        public void Delete(string s) {
            // Removes only the first match when strings repeat; an unknown string changes nothing.
            int index = FindIndex(m => m.GetSelectableString() == s);
            if (index != -1) RemoveAt(index);
        }

        public IStringSelectable GetNewFromString(string s) {
            // Builds the item without adding it to the collection.
            return new Manufacturer(s);
        }

        public bool CanAdd {
            get { return true; }
        }

        public bool CanDelete {
            get { return true; }
        }

		public bool Multiline {
			// Assigned values are ignored, so Multiline stays true.
			set { }
			get { return true; }
		}
		#endregion
	}
}
