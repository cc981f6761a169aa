using System;
using System.Collections.Generic;
using System.Linq;

namespace IXNODEX
{
	public class SimpleStringSelection : IStringSelectableCollection
	{
		List<SimpleStringSelectableString> _lst;
		Func<Object, String> _stringifier;
		public SimpleStringSelection()
		{
			_lst = new List<SimpleStringSelectableString>();			
		}

		public static SimpleStringSelection FromStringArray(bool allowCustom, bool multiline, params string[] arr)
		{
			return FromObjectArray(arr, allowCustom, multiline, null);
		}

		public static SimpleStringSelection FromStringArray(IEnumerable<string> arr, bool allowCustom)
		{
			return FromObjectArray(arr, allowCustom, true, null);
		}

		public static SimpleStringSelection FromStringArray(IEnumerable<string> arr, bool allowCustom, bool multiline)
		{
			return FromObjectArray(arr, allowCustom,multiline, null);
		}

		/// <summary>
		/// Pass null to stringifier if object is a string
		/// </summary>		
		/// <typeparam name="T"></typeparam>
		/// <param name="arr"></param>
		/// <param name="allowCustom">Allows the user to enter custom, not selectable values. Be careful, the first string of this collection is only inserted, if its string representations contains the string representation of the input (mandatory attribute).</param>		
		/// <param name="stringifier"></param>
		/// <returns></returns>
		public static SimpleStringSelection FromObjectArray<T>(IEnumerable<T> arr, bool allowCustom, Func<T, String> stringifier)
		{
			return FromObjectArray(arr, allowCustom, true, stringifier);
		}

		/// <summary>
		/// Pass null to stringifier if object is a string
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="arr"></param>
		/// <param name="allowCustom">Allows the user to enter custom, not selectable values. Be careful, the first string of this collection is only inserted, if its string representations contains the string representation of the input (mandatory attribute).</param>
		/// <param name="multiline"></param>
		/// <param name="stringifier"></param>
		/// <returns></returns>
		public static SimpleStringSelection FromObjectArray<T>(IEnumerable<T> arr, bool allowCustom, bool multiline, Func<T, String> stringifier)
		{
			var lst = new SimpleStringSelection();
			
			if (stringifier != null) lst._stringifier = (x) => stringifier((T) x);
			else lst._stringifier = (x) => x.ToString(); // can be another object

			foreach (var s in arr) lst.Add(lst._stringifier(s), s);

			if (allowCustom) lst.CanAdd = allowCustom;

			lst.Multiline = multiline;

			return lst;
		}

        public IEnumerable<IStringSelectable> GetData(string filter = null)
		{
			// Zero filter criteria available -> ignore filter
			return _lst;
		}

		public IStringSelectable Get(string s)
		{
			return _lst.FirstOrDefault(ss => ss.GetSelectableString() == s);
		}

		public void Add(String s, Object o)
		{
			var ss = new SimpleStringSelectableString(s, o);
			_lst.Add(ss);
		}

		public void Add(IStringSelectable v)
		{
			_lst.Add((SimpleStringSelectableString)v);
		}

		public void Delete(String s)
		{
			_lst.RemoveAll(ss => ss.GetSelectableString() == s);
		}

		public IStringSelectable GetNewFromString(string s)
		{
			return new SimpleStringSelectableString(s, s);
		}

		public bool HasInternalFilter
		{
			get { return false; }
		}

		bool _canAdd = false;
		public bool CanAdd
		{
			get
			{
				return _canAdd;
			}
			set
			{
				_canAdd = value;
			}
		}
        public bool CanDelete
        {
            get { return false; }
        }
         
	
		public bool Multiline { get; set; }

	}

	
}
