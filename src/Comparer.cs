using System;
using System.Collections;
using System.Windows.Forms;

namespace AutoAlert
{
	/// <summary>
	/// Orders ListViewItems by the text of one column, reversed when not ascending.
	/// </summary>
	public class Comparer : IComparer
	{
		private int Column;
		private bool Ascending;

		public Comparer(int column, bool ascending)
		{
			Column = column;
			Ascending = ascending;
		}

		public int Compare(object x, object y)
		{
			int Result = String.Compare(((ListViewItem)x).SubItems[Column].Text, ((ListViewItem)y).SubItems[Column].Text);
			if (Ascending)
			{
				return Result;
			}
			return -Result;
		}
	}
}
