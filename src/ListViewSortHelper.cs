/*
 * Adds click-to-sort to a ListView. A click on a new column sorts it ascending, and a repeated
 * click on the same column flips the order. A private comparer orders rows by that column's
 * subitem text.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace AIChatViewer
{
    public static class ListViewSortHelper
    {
        public static void Attach(ListView listView)
        {
            listView.ColumnClick += (s, e) =>
            {
                ListView lw = (ListView)s;

                // 現在の並び順コンパレータを取得、なければ新規作成
                ListViewItemComparer comparer = lw.ListViewItemSorter as ListViewItemComparer;
                // The comparer stored on the control remembers the last sorted column, which is
                // how a repeat click is told apart from a new one.
                if (comparer == null || comparer.Column != e.Column)
                {
                    comparer = new ListViewItemComparer(e.Column, SortOrder.Ascending);
                }
                else
                {
                    comparer.Order = (comparer.Order == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
                }

                lw.ListViewItemSorter = comparer;
                lw.Sort();
            };
        }

        private class ListViewItemComparer : IComparer
        {
            public int Column { get; set; }
            public SortOrder Order { get; set; }

            public ListViewItemComparer(int column, SortOrder order)
            {
                Column = column;
                Order = order;
            }

            public int Compare(object x, object y)
            {
                string xText = ((ListViewItem)x).SubItems[this.Column].Text;
                string yText = ((ListViewItem)y).SubItems[this.Column].Text;

                int result;
                // Numbers compare numerically only when both cells parse with the current culture,
                // so 9 sorts before 10. If either cell fails to parse, as with 10 against abc,
                // both fall back to culture-aware text comparison.
                if (double.TryParse(xText, out double xNum) && double.TryParse(yText, out double yNum))
                {
                    result = xNum.CompareTo(yNum);
                }
                else
                {
                    result = String.Compare(xText, yText, StringComparison.CurrentCulture);
                }
                // Any order other than Ascending, including None, reverses the result.
                if (Order != SortOrder.Ascending)
                {
                    result = -result;

                }
                return result;
            }
        }
    }
}
