/*
 * Builds the stock reports of the trade summary screen (slow sellers, low stock and overstock) as
 * SQL text, runs each through SQL.SQLQuery into its own dataset and binds the first table to a
 * grid. On a failed query it shows the message and returns, leaving the grid's old data. The event
 * handlers connect controls to these queries. Period buttons only set edtBuy or edtSell's
 * SelectedIndex, and the SelectedIndexChanged handlers then reset the chart and requery. Rate
 * edits requery directly, and the chart buttons pass mode 0 or 1 to SetMode.
 */
using System;
using System.Data;
using System.Windows.Forms;
using AIMS.Public.Data;
using AIMS.Public.Common;
using AIMS.Public.Forms;

using DevExpress.Utils;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views;
using DevExpress.XtraGrid.Views.Grid;

using DevExpress.XtraCharts;

namespace AIMS.Query
{
	/// <summary>
	/// TradeReport 交易概况统计
	/// </summary>
	public partial class TradeReport : BaseQuery
	{
		/// <summary>
		/// 滞销品统计
		/// </summary>
		private void SellBadQry()
		{
			string strSQL;
			Result r;
			// Per goods, a sums stock from vstocklist and b sums stinum negated over type '04'
			// bills from midnight six days ago up to tomorrow's midnight, seven calendar days
			// including today. The rate is stinum/(stlnum+stinum)*100, rounded to 2 places, so
			// stock 30 with 10 in the window gives 10/(30+10). A zero denominator yields 100.
			// Goods without such bills get a null stinum through the left join, and isnull turns
			// that into rate 0.
			strSQL = "select gdicode,gdiname,rate from goodsinfo, " +
				"(select stlgoods,round(isnull((" +
				"case stlnum+stinum when 0 then 1 else stinum/(stlnum+stinum) end" +
				")*100,0),2) rate " +
				"from (select stlgoods,sum(stlnum) as stlnum from vstocklist group by stlgoods) a " +
				"left join (" +
				"select stigoods,sum(stinum)*(-1) as stinum " +
				"from vnormalbill,stockitem where trbcode = stibill and trbtype = '04' and trbtimestamp >= '" + DateTime.Now.Date.AddDays(-6).ToString() + "' and trbtimestamp < '" + DateTime.Now.Date.AddDays(1).ToString() + "' " +
				"group by stigoods) b on a.stlgoods = b.stigoods ) c where gdicode = stlgoods and rate < ";
			// The threshold is appended as text from edtBadRate, with 5 passed to
			// Utils.StrToFloatDef as the fallback.
			strSQL += Utils.StrToFloatDef(edtBadRate.Text, 5);
			strSQL += " order by rate desc";

			r = SQL.SQLQuery(strSQL, ref dsSellBad);
			if (!r.Ret)
			{
				XtraMessageBox.Show(r.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return;
			}
			gcSellBad.DataSource = dsSellBad.Tables[0];
		}

		/// <summary>
		/// 低库存报警统计
		/// </summary>
		private void ShortQry()
		{
			string strSQL;
			Result r;
			// Lists goods whose summed stock is below a positive minimum, or negative whatever the
			// minimum; a gdiminnum of 0 or less disables only the minimum check.
			strSQL = "select gdicode,gdiname,stlnum from goodsinfo, " +
				" ( select stlgoods,sum(stlnum) as stlnum from vstocklist group by stlgoods) a where gdicode = stlgoods and ((stlnum < gdiminnum and gdiminnum > 0) or stlnum < 0)";
			strSQL += " order by stlnum";

			r = SQL.SQLQuery(strSQL, ref dsShort);
			if (!r.Ret)
			{
				XtraMessageBox.Show(r.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return;
			}
			gcShort.DataSource = dsShort.Tables[0];
		}

		/// <summary>
		/// 高库存报警统计
		/// </summary>
		private void OverQry()
		{
			string strSQL;
			Result r;
			// A gdimaxnum of 0 or less disables the check, so such goods never appear here.
			strSQL = "select gdicode,gdiname,stlnum from goodsinfo, " +
				"( select stlgoods,sum(stlnum) as stlnum from vstocklist group by stlgoods) a where gdicode = a.stlgoods and stlnum > gdimaxnum and gdimaxnum > 0";
			strSQL += " order by stlnum";

			r = SQL.SQLQuery(strSQL, ref dsOver);
			if (!r.Ret)
			{
				XtraMessageBox.Show(r.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return;
			}
			gcOver.DataSource = dsOver.Tables[0];
		}
	

		private void OpenBill(object sender, EventArgs e)
		{
			GridView gvView = (GridView)sender;
			// Nothing happens when no row is focused. Otherwise the grid's rows must be
			// DataRowView with trbtype and trbcode columns.
			DataRowView drvRow = (DataRowView)gvView.GetRow(gvView.FocusedRowHandle);
			if (drvRow != null)
			{
				string type = drvRow.Row["trbtype"].ToString();
				string[] codes = new string[1] { drvRow.Row["trbcode"].ToString() };
				Local.OpenBill(type, codes);
			}
		}
		
		/// <summary>
		/// Requeries on every text change, so each keystroke runs the query again.
		/// </summary>
		private void edtWellRate_TextChanged(object sender, System.EventArgs e)
		{
			SellWellQry();
		}

		private void edtBadRate_TextChanged(object sender, System.EventArgs e)
		{
			SellBadQry();
		}

		/// <summary>
		/// Only sets the index; edtBuy_SelectedIndexChanged does the chart reset and query.
		/// </summary>
		private void btnBDay_Click(object sender, System.EventArgs e)
		{
			edtBuy.SelectedIndex = 0;
		}

		private void btnBMonth_Click(object sender, System.EventArgs e)
		{
			edtBuy.SelectedIndex = 1;
		}

		private void btnBYear_Click(object sender, System.EventArgs e)
		{
			edtBuy.SelectedIndex = 2;
		}

		private void btnSDay_Click(object sender, System.EventArgs e)
		{
			edtSell.SelectedIndex = 0;
		}

		private void btnSMonth_Click(object sender, System.EventArgs e)
		{
			edtSell.SelectedIndex = 1;
		}

		private void btnSYear_Click(object sender, System.EventArgs e)
		{
			edtSell.SelectedIndex = 2;
		}
		private void btnNumber_Click(object sender, System.EventArgs e)
		{
			// Depends on a series named "金额" existing in ccEmpl.
			SetMode(ccEmpl.Series["金额"].PointOptions, 0);
		}

		private void btnPercent_Click(object sender, System.EventArgs e)
		{
			SetMode(ccEmpl.Series["金额"].PointOptions, 1);
		}

		private void btnGNumber_Click(object sender, System.EventArgs e)
		{
			SetMode(ccGoods.Series["金额"].PointOptions, 0);
		}

		private void btnGPercent_Click(object sender, System.EventArgs e)
		{
			SetMode(ccGoods.Series["金额"].PointOptions, 1);
		}

		private void edtBuy_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The chart mode is set before BuyQry runs, with the current time passed as both
			// dates.
			SetMode(ccBuy, edtBuy.SelectedIndex, DateTime.Now, DateTime.Now);
			BuyQry();
		}

		private void edtSell_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SetMode(ccSell, edtSell.SelectedIndex, DateTime.Now, DateTime.Now);
			SellQry();
		}

		private void btnEmpl_Click(object sender, System.EventArgs e)
		{
			EmplQry();
		}

		private void btnBranch_Click(object sender, System.EventArgs e)
		{
			BranchQry();
		}
	}
}
