/*
 * Opens bills in a new window. One batched query fetches the type's name, the goods lines and the
 * money lines of those bills, with the type as @p0 and the codes as @p1 onward. NewGrid binds the
 * second and third result tables to grids in the upper and lower halves of a split. A failed query
 * shows the database's message and opens nothing.
 */
using System;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using AIMS.Public.Common;
using AIMS.Public.Data;

namespace AIMS.Public.Forms
{
	public class Local
	{
		/// <summary>
		/// 打开单据：标题为单据类型名称及单号，列出单据的商品明细与资金明细
		/// </summary>
		public static void OpenBill(string type, string[] codes)
		{
			// For codes {S1, S2}, marks becomes "@p1,@p2", and both in-lists share it.
			object[] values = new object[codes.Length + 1];
			values[0] = type;
			string marks = "";
			for (int i = 0; i < codes.Length; i++)
			{
				values[i + 1] = codes[i];
				marks += (i == 0 ? "@p" : ",@p") + (i + 1);
			}
			string sql = "select bltname from billtype where bltcode = @p0;"
				+ "select stibill,gdiname,stinum,sticost,stiamt from stockitem left join goodsinfo on stigoods = gdicode where stibill in (" + marks + ") order by stibill,stigoods;"
				+ "select mnibill,sbiname,mnidebit,mnicredit from moneyitem left join subjectinfo on mnisubject = sbicode where mnibill in (" + marks + ") order by mnibill,mnisubject";
			DataSet ds = null;
			Result r = SQL.SQLQuery(sql, ref ds, values);
			if (!r.Ret)
			{
				XtraMessageBox.Show(r.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return;
			}
			Form form = new Form();
			// The title is the type name followed by the codes joined by commas, as in 销售 S1,S2.
			form.Text = ds.Tables[0].Rows[0]["bltname"] + " " + string.Join(",", codes);
			form.Size = new System.Drawing.Size(800, 600);
			SplitContainer split = new SplitContainer();
			split.Dock = DockStyle.Fill;
			split.Orientation = Orientation.Horizontal;
			split.Panel1.Controls.Add(NewGrid(ds.Tables[1], "单号", "商品", "数量", "成本", "金额"));
			split.Panel2.Controls.Add(NewGrid(ds.Tables[2], "单号", "科目", "借方", "贷方"));
			form.Controls.Add(split);
			form.Show();
		}

		/// <summary>
		/// 按表的列依次加标题的表格
		/// </summary>
		private static GridControl NewGrid(DataTable table, params string[] captions)
		{
			GridView view = new GridView();
			for (int i = 0; i < captions.Length; i++)
			{
				GridColumn column = new GridColumn();
				// Captions pair with table columns by position, so the order of each select list
				// decides which header goes over which column.
				column.FieldName = table.Columns[i].ColumnName;
				column.Caption = captions[i];
				view.Columns.Add(column);
			}
			GridControl grid = new GridControl();
			grid.MainView = view;
			grid.DataSource = table;
			grid.Dock = DockStyle.Fill;
			return grid;
		}
	}
}
