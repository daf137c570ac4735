using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

namespace Plugin.UI.Tools
{
    /// <summary>
    /// Sorterar raderna i en ListView efter en kolumn. Tal sorteras som tal, annat som text.
    /// </summary>
    public class ListViewColumnSorter : IComparer
    {
        private int sortColumn;
        private SortOrder order;

        public ListViewColumnSorter(int sortColumn, SortOrder order)
        {
            this.sortColumn = sortColumn;
            this.order = order;
        }

        /// <summary>
        /// Sorterar listan efter kolumnen i den angivna ordningen.
        /// </summary>
        public static void Sort(ref ListView listView, int column, SortOrder order)
        {
            listView.ListViewItemSorter = new ListViewColumnSorter(column, order);
            listView.Sort();
        }

        /// <summary>
        /// Sorterar listan efter kolumnen. Är listan redan sorterad efter den vänds ordningen.
        /// </summary>
        public static void Sort(ref ListView listView, int column)
        {
            ListViewColumnSorter sorter = listView.ListViewItemSorter as ListViewColumnSorter;
            SortOrder order = SortOrder.Ascending;
            if (sorter != null && sorter.sortColumn == column && sorter.order == SortOrder.Ascending)
            {
                order = SortOrder.Descending;
            }

            Sort(ref listView, column, order);
        }

        public int Compare(object x, object y)
        {
            string textX = getText((ListViewItem)x);
            string textY = getText((ListViewItem)y);

            decimal numberX, numberY;
            int result;
            if (decimal.TryParse(textX, NumberStyles.Number, CultureInfo.CurrentCulture, out numberX) &&
                decimal.TryParse(textY, NumberStyles.Number, CultureInfo.CurrentCulture, out numberY))
            {
                result = numberX.CompareTo(numberY);
            }
            else
            {
                result = string.Compare(textX, textY, StringComparison.CurrentCultureIgnoreCase);
            }

            return order == SortOrder.Descending ? -result : result;
        }

        private string getText(ListViewItem item)
        {
            return sortColumn < item.SubItems.Count ? item.SubItems[sortColumn].Text : string.Empty;
        }
    }
}
