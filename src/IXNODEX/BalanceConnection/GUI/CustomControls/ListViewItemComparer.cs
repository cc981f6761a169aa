using System;
using System.Collections;
using System.Windows.Forms;

namespace IXNODEX.BalanceConnection.GUI.CustomControls
{
	/// <summary>
	/// Sorts the rows of a ListView by the text of one column, in the given order; with numeric,
	/// texts that both read as numbers are compared as numbers.
	/// </summary>
	public class ListViewItemComparer : IComparer
	{
		private readonly int _column;
		private readonly SortOrder _order;
		private readonly bool _numeric;

		public ListViewItemComparer(int column, SortOrder order, bool numeric)
		{
			_column = column;
			_order = order;
			_numeric = numeric;
		}

		public int Compare(object x, object y)
		{
			string a = Text(x as ListViewItem), b = Text(y as ListViewItem);
			int result = _numeric && double.TryParse(a, out var da) && double.TryParse(b, out var db)
				? da.CompareTo(db)
				: string.Compare(a, b, StringComparison.CurrentCulture);
			return _order == SortOrder.Descending ? -result : _order == SortOrder.None ? 0 : result;
		}

		private string Text(ListViewItem item) => item != null && _column < item.SubItems.Count ? item.SubItems[_column].Text : "";
	}
}
