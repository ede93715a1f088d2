// Stand-in for the DevExpress layout control, over Windows Forms tables and tabs: only what the
// program calls.
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraCharts;
using DevExpress.XtraGrid;
using DevExpress.XtraLayout.Utils;

namespace DevExpress.XtraLayout.Utils
{
	public enum LayoutType { Vertical, Horizontal }
}

namespace DevExpress.XtraLayout
{
	/// <summary>
	/// An item of a layout; as it is, an empty space.
	/// </summary>
	public class BaseLayoutItem
	{
		public string Text { get; set; }

		/// <summary>
		/// Whether the item takes the room that is left, as grids and charts do.
		/// </summary>
		internal virtual bool Fills
		{
			get { return false; }
		}

		internal virtual Control Build()
		{
			return new Control();
		}

		/// <summary>
		/// Adds a control to a table in a new row, or a new column where horizontal; one that
		/// fills takes its share of the room that is left, any other its own size.
		/// </summary>
		internal static void Add(TableLayoutPanel table, bool horizontal, Control control, bool fills)
		{
			SizeType size = fills ? SizeType.Percent : SizeType.AutoSize;
			if (fills)
			{
				control.Dock = DockStyle.Fill;
			}
			if (horizontal)
			{
				table.ColumnStyles.Add(new ColumnStyle(size, 100));
				table.ColumnCount = table.ColumnStyles.Count;
				table.Controls.Add(control, table.ColumnCount - 1, 0);
			}
			else
			{
				table.RowStyles.Add(new RowStyle(size, 100));
				table.RowCount = table.RowStyles.Count;
				table.Controls.Add(control, 0, table.RowCount - 1);
			}
		}
	}

	public class EmptySpaceItem : BaseLayoutItem
	{
	}

	/// <summary>
	/// A control, after a label where Text is set.
	/// </summary>
	public class LayoutControlItem : BaseLayoutItem
	{
		public Control Control { get; set; }

		internal override bool Fills
		{
			get { return Control is GridControl || Control is ChartControl; }
		}

		internal override Control Build()
		{
			if (Text == null)
			{
				return Control;
			}
			TableLayoutPanel table = new TableLayoutPanel { AutoSize = true };
			Add(table, true, new Label { Text = Text, AutoSize = true }, false);
			Add(table, true, Control, true);
			return table;
		}
	}

	/// <summary>
	/// Items stacked top to bottom, or side by side where DefaultLayoutType is Horizontal.
	/// </summary>
	public class LayoutControlGroup : BaseLayoutItem
	{
		public List<BaseLayoutItem> Items { get; } = new List<BaseLayoutItem>();
		public LayoutType DefaultLayoutType { get; set; }

		internal override bool Fills
		{
			get { return Items.Exists(item => item.Fills); }
		}

		internal override Control Build()
		{
			TableLayoutPanel table = new TableLayoutPanel { AutoSize = true };
			foreach (BaseLayoutItem item in Items)
			{
				Add(table, DefaultLayoutType == LayoutType.Horizontal, item.Build(), item.Fills);
			}
			return table;
		}
	}

	/// <summary>
	/// Groups shown as tab pages under their Text.
	/// </summary>
	public class TabbedControlGroup : BaseLayoutItem
	{
		public List<LayoutControlGroup> TabPages { get; } = new List<LayoutControlGroup>();

		internal override bool Fills
		{
			get { return true; }
		}

		internal override Control Build()
		{
			TabControl tabs = new TabControl();
			foreach (LayoutControlGroup group in TabPages)
			{
				TabPage page = new TabPage(group.Text);
				Control content = group.Build();
				content.Dock = DockStyle.Fill;
				page.Controls.Add(content);
				tabs.TabPages.Add(page);
			}
			return tabs;
		}
	}

	/// <summary>
	/// Lays out the items of Root over its whole area once it is created.
	/// </summary>
	public class LayoutControl : Control
	{
		public LayoutControlGroup Root { get; set; }

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			if (Controls.Count == 0)
			{
				Control root = Root.Build();
				root.Dock = DockStyle.Fill;
				Controls.Add(root);
			}
		}
	}
}
