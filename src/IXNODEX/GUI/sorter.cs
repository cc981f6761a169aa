using System;
using System.Collections;
using System.Windows.Forms;

using IXNODEX.Lib.Extensions;

namespace IXNODEX.GUI
{
    /// <summary>
    /// A IComparer compatible date-based sorter for a ListView 
    /// using a FormDKDMarks.Entry as list content
    /// </summary>
    public class DateSorter : IComparer
    {


        public int Compare(Object x, Object y)
        {


            ListViewItem item_x = x as ListViewItem;
            ListViewItem item_y = y as ListViewItem;
            if (item_x == null || item_y == null)
                return 0;
            try
            {
                var lv_Entry_x = (item_x.Tag as FormDKDMarks.Entry).Date;
                var lv_Entry_y = (item_y.Tag as FormDKDMarks.Entry).Date;
                if (lv_Entry_x == null && lv_Entry_y == null)
                    return 0;
                if (lv_Entry_x == null)
                    return -1;
                if (lv_Entry_y == null)
                    return +1;
                return lv_Entry_x.Value.CompareTo(lv_Entry_y.Value);
            }



            catch (System.Exception)
            {
                return 0;
            }


        }
    }

    /// <summary>
    /// A IComparer compatible DKD mark number-based sorter for a ListView 
    /// using its ListViewItems
    /// </summary>
    public class DKDMarkSorter : IComparer
    {

        public int Compare(Object x, Object y)
        {


            ListViewItem item_x = x as ListViewItem;
            ListViewItem item_y = y as ListViewItem;
            if (item_x == null || item_y == null)
                return 0;
            try
            {
                var j_m_x = FormDKDMarks.GetDKDMarkFromListItem(item_x);
                var j_m_y = FormDKDMarks.GetDKDMarkFromListItem(item_y);
                if (j_m_x == null && j_m_y == null)
                    return 0;
                if (j_m_x == null)
                    return -1;
                if (j_m_y == null)
                    return +1;

                return j_m_x.CompareTo(j_m_y);

            }

            catch (System.Exception)
            {
                return 0;
            }
        }
    }
    /// <summary>
    /// A IComparer compatible custom-based sorter for a ListView containing 
    /// ListViewItems with a FormDKDMarks.Entry object as tag member
    /// </summary>
    public class CustomSorter : IComparer
    {


        public int Compare(Object x, Object y)
        {


            ListViewItem item_x = x as ListViewItem;
            ListViewItem item_y = y as ListViewItem;
            if (item_x == null || item_y == null || item_x.Tag == null || item_y.Tag == null)
                return 0;
            try
            {
                // extract the Custom strings from the ListViewItems' Tags (is a Entry object)
                var lv_Entry_x = (item_x.Tag as FormDKDMarks.Entry).Custom;
                var lv_Entry_y = (item_y.Tag as FormDKDMarks.Entry).Custom;
                // sort by string comparison             
                return string.Compare(lv_Entry_x, lv_Entry_y);

            }

            catch (System.Exception)
            {
                return 0;
            }

        }
    }
}
