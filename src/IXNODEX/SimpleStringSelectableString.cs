/*
 * A display string paired with an object, which defaults to the string itself when none is given;
 * the string is also used as the short description.
 */
using System;

namespace IXNODEX
{
	public class SimpleStringSelectableString : IStringSelectable, IShortDescable		
	{
		string _string;
		public Object Object { get; private set; }
		public SimpleStringSelectableString(string s, object obj = null)
		{
			_string = s;
			Object = obj ?? s;
		}

        public string GetSelectableString()
		{
			return _string;
		}

		public string ShortDescription
		{
			get { return _string; }
		}

	}
}
