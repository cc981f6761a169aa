/*
 * Keeps a weighing instrument's ranges as a list ordered by Max and exposes it to data binding.
 * Items enter through Add or Insert, which reject a second range with the same Max, subscribe to
 * the range's PropertyChanged and raise ListChanged. Every ListChanged is also echoed as a
 * PropertyChanged, as are the items' own property changes, so one subscription sees both. Highest
 * and Lowest sort on demand, while the load lookups walk the list in its current order and so
 * depend on it being sorted already. XmlReinit subscribes to the items after deserialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Xml.Serialization;
using System.ComponentModel;
using IXNODEX;

namespace IXNODEX
{
	/// <summary>
	/// IBindingList zum Editieren der Waagenbereiche.
	/// </summary>
	public class BalanceRangeCollection : List<BalanceRange>, IBindingList, IList, ICollection, IEnumerable, INotifyPropertyChangedPlus, ICloneable
	{
		public BalanceRangeCollection() : base()
		{
			PropertyDependencyManager.Register(this);
		}

		#region XML Initialization and Cloning

		/// <summary>
		/// Lets each range reinitialize, then subscribes this collection to each range's
		/// PropertyChanged; every call adds another subscription per range, so running it twice
		/// delivers each item change twice.
		/// </summary>
		public void XmlReinit()
		{
			foreach (BalanceRange br in this)
				br.XmlReinit();

			this.RegisterNotifyHandlers();
		}

		#endregion XML Initialization and Cloning

		public BalanceRange HighestResolution
		{
			get
			{
				// Linear scan that keeps the first range with the greatest Resolution; ties keep
				// the earlier range, and an empty list returns null.
				BalanceRange result = null;

				foreach (BalanceRange br in this)
				{
					if (result == null || result.Resolution < br.Resolution)
						result = br;
				}

				return result;
			}
		}

		/// <summary>
		/// Den Bereich mit der höchsten Maximallast (BalanceRange.Max) finden.
		/// </summary>
		public BalanceRange Highest
		{
			get
			{
				Sort(); // auf alle Fälle sortieren!!!! // Anza12: 8.10.5 Anforderung: 8.10.2.3 Muss Messblock mit höchster Maximallast sein. Range.Max
				// The list must not be empty, since on an empty list the indexer throws
				// ArgumentOutOfRangeException.
				return this[this.Count - 1];
			}
		}

		/// <summary>
		/// Den Bereich mit der niedrigsten Maximallast (BalanceRange.Max) finden.
		/// </summary>
		public BalanceRange Lowest
		{
			get
			{
				Sort(); // auf alle Fälle sortieren!!!!
				// After the ascending sort by Max, index 0 holds the smallest capacity; the same
				// non-empty requirement as for Highest applies.
				return this[0];
			}
		}

		/// <summary>
		/// Den Bereich mit gegebener Maximallast (BalanceRange.Max) suchen.
		/// </summary>
		/// <param name="max"></param>
		/// <returns></returns>
		public BalanceRange FindByMax(WeightValue max)
		{
			// A null max matches nothing, so AddAllowed lets ranges without a Max through.
			if (max == null)
				return null;

			foreach (BalanceRange br in this)
			{
				// Uses WeightValue.Equals rather than the EqualsString of the setters, and returns
				// the first match in list order.
				if (br.Max != null && br.Max.Equals(max))
					return br;
			}

			return null;
		}

		public string GetDifferencesAsString(BalanceRangeCollection o)
		{
			// Differing counts end the comparison with one fixed message; otherwise ranges are
			// paired by position, so both lists need the same order for the pairs to mean
			// anything.
			if (this.Count != o.Count)
				return "Number of balance ranges";

			Itemization differences = new Itemization();

			for (int i = 0; i < this.Count; i++)
			{
				BalanceRange br = this[i];
				BalanceRange obr = o[i];

				string difference = br.GetDifferencesAsString(obr);
				if (difference != null)
					differences += difference;
			}

			return differences.ToString();
		}

		#region Notify if Properties changed

		[field: NonSerialized]
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		[field: NonSerialized]
		public event System.ComponentModel.ListChangedEventHandler ListChanged;

		protected void RegisterNotifyHandlers()
		{
			foreach (BalanceRange br in this)
				br.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.OnPropertyChanged);
		}

		public void OnPropertyChanged(Object sender, System.ComponentModel.PropertyChangedEventArgs args)
		{
			// Item changes arrive here with the item as sender, so a listener can tell which range
			// changed.
			if (this.PropertyChanged != null)
				PropertyChanged(sender, args);
		}

		protected void FirePropertyChanged(string propertyName)
		{
			this.OnPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}

		protected void FireListChanged(Object sender, System.ComponentModel.ListChangedEventArgs args)
		{
			if (ListChanged != null)
				ListChanged(sender, args);

			// Echoes the list change as a PropertyChanged named after the class, so
			// PropertyChanged subscribers also hear about additions, removals and resorts.
			this.OnPropertyChanged(sender, new System.ComponentModel.PropertyChangedEventArgs(nameof(BalanceRangeCollection)));
		}

		#endregion Notify if Properties changed

		#region IBindingList Members

		public void AddIndex(System.ComponentModel.PropertyDescriptor property)
		{
			throw new NotSupportedException();
		}

		public Object AddNew()
		{
			// Goes through the new Add, so the empty range is checked, subscribed and announced;
			// its Max is null, which AddAllowed accepts.
			var result = new BalanceRange();
			this.Add(result);
			return result;
		}

		public bool AllowEdit
		{
			get
			{
				return true;
			}
		}

		public bool AllowNew
		{
			get
			{
				return true;
			}
		}

		public bool AllowRemove
		{
			get
			{
				return true;
			}
		}

		public void ApplySort(System.ComponentModel.PropertyDescriptor property, System.ComponentModel.ListSortDirection direction)
		{
			throw new NotSupportedException();
		}

		public Int32 Find(System.ComponentModel.PropertyDescriptor property, Object key)
		{
			throw new NotSupportedException();
		}

		public bool IsSorted
		{
			get
			{
				return true;
			}
		}

		public void RemoveIndex(System.ComponentModel.PropertyDescriptor property)
		{
		}

		public void RemoveSort()
		{
			throw new NotSupportedException();
		}

		public System.ComponentModel.ListSortDirection SortDirection
		{
			get
			{
				return System.ComponentModel.ListSortDirection.Ascending;
			}
		}

		public System.ComponentModel.PropertyDescriptor SortProperty
		{
			get
			{
				return null;
			}
		}

		public bool SupportsChangeNotification
		{
			get
			{
				return true;
			}
		}

		public bool SupportsSearching
		{
			get
			{
				return false;
			}
		}

		public bool SupportsSorting
		{
			get
			{
				return false;
			}
		}

		#endregion IBindingList Members

		#region Veränderndes Interface mit Aufruf des ListChangedEventHandlers

		new public void Add(BalanceRange br)
		{
			// Rejects a range whose Max already exists in the list; the range is then not added
			// and no event fires.
			if (!AddAllowed(br))
				throw new Exception("Die Bereiche müssen sich unterscheiden!");

			base.Add(br);
			br.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.OnPropertyChanged);
			// Reports the new item at the last index, where base.Add placed it.
			FireListChanged(this, new System.ComponentModel.ListChangedEventArgs(System.ComponentModel.ListChangedType.ItemAdded, this.Count - 1));
		}

		new public void Clear()
		{
			foreach (BalanceRange br in this)
				br.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.OnPropertyChanged);

			base.Clear();
			FireListChanged(this, new System.ComponentModel.ListChangedEventArgs(System.ComponentModel.ListChangedType.Reset, -1));
		}

		new public bool Contains(BalanceRange value)
		{
			return base.Contains(value);
		}

		new public int IndexOf(BalanceRange value)
		{
			return base.IndexOf(value);
		}

		new public void Insert(int index, BalanceRange br)
		{
			if (!AddAllowed(br))
				throw new Exception("Die Bereiche müssen sich unterscheiden!");

			base.Insert(index, br);
			br.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.OnPropertyChanged);
			FireListChanged(this, new System.ComponentModel.ListChangedEventArgs(System.ComponentModel.ListChangedType.ItemAdded, index));
		}

		new public bool Remove(BalanceRange br)
		{
			bool result = base.Remove(br);
			if (result)
				br.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.OnPropertyChanged);
			// ItemDeleted is raised even when the range was not in the list and the result is
			// false.
			FireListChanged(this, new System.ComponentModel.ListChangedEventArgs(System.ComponentModel.ListChangedType.ItemDeleted, -1));
			return result;
		}

		new public void RemoveAt(int index)
		{
			BalanceRange br = this[index];
			base.RemoveAt(index);
			br.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.OnPropertyChanged);
			FireListChanged(this, new System.ComponentModel.ListChangedEventArgs(System.ComponentModel.ListChangedType.ItemDeleted, index));
		}

		new public void Sort()
		{
			// Skips both the sort and the Reset event when the order is already right, so repeated
			// calls from Highest and Lowest cost one scan.
			if (!IsUnsorted())
				return;

			// List.Sort uses BalanceRange.CompareTo, i.e. ascending Max.
			base.Sort();
			FireListChanged(this, new System.ComponentModel.ListChangedEventArgs(System.ComponentModel.ListChangedType.Reset, -1));
		}

		/// <summary>
		/// Prüft, ob die Liste unsortiert ist.
		/// </summary>
		/// <returns>True, wenn die Liste nicht sortiert ist.</returns>
		protected bool IsUnsorted()
		{
			for (int i = 1; i < this.Count; i++)
			{
				// A pair in which the later range has the smaller Max marks the list unsorted;
				// equal Max values count as sorted.
				if (this[i].CompareTo(this[i - 1]) < 0)
					return true;
			}

			return false;
		}

		#endregion Veränderndes Interface mit Aufruf des ListChangedEventHandlers

		/// <summary>
		/// Für die Adddition gewisse Invarianten sicherstellen.
		/// </summary>
		/// <param name="br"></param>
		/// <returns></returns>
		protected bool AddAllowed(BalanceRange br)
		{
			// The only invariant enforced: no two ranges share a Max by WeightValue.Equals.
			return FindByMax(br.Max) == null;
		}

		#region ICloneable Members

		public Object Clone()
		{
			return this.TypedClone();
		}

		public BalanceRangeCollection TypedClone()
		{
			BalanceRangeCollection clone = new BalanceRangeCollection();

			foreach (BalanceRange br in this)
			{
				// Each copy passes through Add, so the duplicate check and event wiring apply to
				// the clone too; the final Sort acts only if needed.
				clone.Add(br.TypedClone());
			}

			clone.Sort();
			return clone;
		}

		#endregion ICloneable Members

		/// <summary>
		/// Diejenige BalanceRange finden, die load<=max entsprechen muss, während im Übrigen
		/// BalanceRange möglichst klein sein soll.
		/// </summary>
		/// <param name="load"></param>
		/// <returns></returns>
		public BalanceRange LowestFor(WeightValue load)
		{
			// Returns the first range in current order whose Max is at least load; this is the
			// smallest fitting range only on a list already sorted ascending, which this method
			// does not ensure. With ranges of 3, 6 and 15 kg, loads of 4 kg and 6 kg both give the
			// 6 kg range.
			foreach (BalanceRange br in this)
			{
				if (load <= br.Max)
					return br;
			}

			// wenn nichts gefunden wurde: größter return
			return Highest;
		}

		public BalanceRange HighestFor(WeightValue load)
		{
			BalanceRange result = null;

			foreach (BalanceRange br in this)
			{
				// Keeps overwriting, so the last fitting range wins: with 3, 6 and 15 kg and a
				// load of 4 kg this is the 15 kg range; null when nothing fits.
				if (load <= br.Max)
					result = br;
			}

			// wenn nichts gefunden wurde:
			return result;
		}

		public BalanceRange GetNextLowerRangeFor(WeightValue max)
		{
			BalanceRange result = null;

			foreach (BalanceRange br in this)
			{
				// Last range whose Max is strictly below max: with 3, 6 and 15 kg and max 6 kg
				// this is the 3 kg range; the lowest range yields null.
				if (br.Max < max)
					result = br;
			}

			// wenn nichts gefunden wurde:
			return result;
		}

		public BalanceRange GetNextHigherRangeFor(WeightValue max)
		{
			// Raising max by one percent skips the range whose Max equals max: 6 kg becomes 6.06
			// kg, so the 15 kg range is returned; above the top range LowestFor falls back to
			// Highest.
			return this.LowestFor(1.01 * max);
		}

		/// <summary>
		/// Ob die Intervallbreite D in mindestens einem Bereich ungleich E ist, definiert
		/// in Anza12 8.2.3.2
		/// </summary>
		public bool DNotE
		{
			get
			{
				// A missing E counts as a difference; on an empty list Any is false, so DNotE is
				// false and HasEEqualsDForAll is true.
				return (this.Any(x => x.E == null || !x.E.Equals(x.D)));
			}
		}

		public bool HasEEqualsDForAll
		{
			get
			{
				return !DNotE;
			}
		}
	}
}
