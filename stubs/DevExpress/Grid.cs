// Stand-in for the DevExpress grid, over the Windows Forms DataGridView: only what the program calls.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
	/// <summary>
	/// Shows the rows of its DataSource in the columns of its MainView.
	/// </summary>
	public class GridControl : DataGridView
	{
		private GridView view;

		public GridControl()
		{
			AutoGenerateColumns = false;
			AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
			ReadOnly = true;
			AllowUserToAddRows = false;
			SelectionMode = DataGridViewSelectionMode.FullRowSelect;
		}

		public GridView MainView
		{
			get { return view; }
			set { view = value; view.Grid = this; }
		}

		protected override void OnDataSourceChanged(EventArgs e)
		{
			if (ColumnCount == 0)
			{
				foreach (GridColumn column in view.Columns)
				{
					Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = column.FieldName, HeaderText = column.Caption });
				}
			}
			base.OnDataSourceChanged(e);
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			AutoResizeColumns();
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
			view.OnDoubleClick();
		}
	}
}

namespace DevExpress.XtraGrid.Columns
{
	public class GridColumn
	{
		public string FieldName { get; set; }
		public string Caption { get; set; }
	}
}

namespace DevExpress.XtraGrid.Views.Grid
{
	/// <summary>
	/// The columns of a GridControl, its focused row and its double-clicks.
	/// </summary>
	public class GridView
	{
		internal GridControl Grid;

		public event EventHandler DoubleClick;

		public List<GridColumn> Columns { get; } = new List<GridColumn>();

		/// <summary>
		/// The focused row, negative when there is none.
		/// </summary>
		public int FocusedRowHandle
		{
			get { return Grid.CurrentRow == null ? -1 : Grid.CurrentRow.Index; }
		}

		/// <summary>
		/// The DataRowView that the row shows, null for a negative handle.
		/// </summary>
		public object GetRow(int rowHandle)
		{
			return rowHandle < 0 ? null : Grid.Rows[rowHandle].DataBoundItem;
		}

		internal void OnDoubleClick()
		{
			if (DoubleClick != null)
			{
				DoubleClick(this, EventArgs.Empty);
			}
		}
	}
}
