/*
 * Builds a dashboard form that runs a batch of SQL queries and binds each result to its own grid
 * (gc…) or chart (cc…) control. Query calls the section methods one after another, then
 * base.Query. Each section method builds a SQL string, runs it through SQL.SQLQuery into its own
 * DataSet field, and on success binds Tables[0]. Most queries are limited to today's trbtimestamp
 * window, the current year, or everything before tomorrow's midnight. A failed query shows the
 * returned message and returns early, so that control keeps its previous data while later sections
 * still run. BuyQry, SellQry and SellWellQry read edtBuy, edtSell and edtWellRate only when Query
 * runs.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraCharts;

using AIMS.Public.Common;
using AIMS.Public.Data;
using AIMS.Public.Forms;

namespace AIMS.Query
{
	/// <summary>
	/// TradeReport 窗体类。
	/// </summary>
	public partial class TradeReport : AIMS.Public.Forms.BaseQuery
	{
		#region 构造函数及析构函数

		public TradeReport()
		{
			// Windows 窗体设计器支持所必需的
			InitializeComponent();
			// Query must come after InitializeComponent, because every section method uses the
			// designer-created grids, charts and editor controls.
			Query();
		}

		#endregion

		#region 私有函数

		/// <summary>
		/// The sections are refreshed in this fixed order and do not depend on one another, so an
		/// error in one only skips binding that one. base.Query runs after all of them.
		/// </summary>
		protected override void Query()
		{
			GoodsRecvQry();
			GoodsSendQry();
			RecvRejectQry();
			SendRejectQry();
			MoneyRecvQry();
			MoneySendQry();
			DebitQry();
			CreditQry();
			IncomeQry();
			AssetQry();
			GoodsQry();
			MoneyQry();
			BuyQry();
			SellQry();
			EmplQry();
			SellWellQry();
			SellBadQry();
			ShortQry();
			OverQry();
			base.Query();
		}

		private void GoodsRecvQry()
		{
			// The left joins keep a bill that has no trademore or branch row, with those columns
			// null. The comma-joined dept, store, employee and operator tables act as inner joins
			// through the WHERE clause, so a bill missing any of those rows is dropped. Only bills
			// with trbtype '03' are selected.
			string sql = "select trbtimestamp,trbcode,trbtype,d.dpiname,sriname,eminame,briname,trbnum,trbamt,trboffer,trbsettl,trbstat,opiname,trmorder,trmman,trmtel,trmaddr " 
				         + "from tradebill left join trademore on trbcode = trmbill left join deptinfo e on trmdept = e.dpicode left join branchinfo on trbbranch = bricode " 
						 + ",deptinfo d,storeinfo,emplinfo,operinfo where trbdept = d.dpicode and trbstore = sricode and trbempl = emicode " 
						 + "and trboperstamp = opicode and trbtype = '03'";
			// The two SQLMake calls are given trbtimestamp with ">=" today's midnight and "<" the
			// next midnight. This is a half-open one-day window, so a bill stamped exactly at the
			// next midnight falls into the next day.
			sql = AIMS.Public.Common.Utils.SQLMake(sql,"trbtimestamp",">=",System.DateTime.Now.Date.ToString());
			sql = AIMS.Public.Common.Utils.SQLMake(sql,"trbtimestamp","<",System.DateTime.Now.Date.AddDays(1).ToString());
			sql += " order by trbcode";
			AIMS.Public.Common.Result rslt = AIMS.Public.Data.SQL.SQLQuery(sql,ref dsGoodsRecv);
			if(!rslt.Ret)
			{
				XtraMessageBox.Show(rslt.Message,"错误",MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
				return;
			}
			// This line is reached only when SQLQuery reported success, so Tables[0] is read only
			// after a successful call.
			gcGoodsRecv.DataSource = dsGoodsRecv.Tables[0];
		}

		private void GoodsSendQry()
		{
			// cost is the absolute sum of sticost*stinum over the bill's stockitem rows, and
			// profit is trbamt minus that cost minus trboffer. For example, trbamt 1000, cost 700
			// and trboffer 50 give a profit of 250. A bill with no stockitem rows gets a null
			// cost, and therefore a null profit.
			string sql = "select trbtimestamp,trbcode,trbtype,d.dpiname,sriname,eminame,briname,trbnum,trbamt,trboffer,trbsettl,trbstat,opiname,trmorder,trmman,trmtel,trmaddr, " + "(select abs(sum(sticost*stinum)) from stockitem where stibill = a.trbcode) as cost, trbamt-(select abs(sum(sticost*stinum)) from stockitem where stibill = a.trbcode)-trboffer as profit " + "from tradebill a left join trademore on trbcode = trmbill left join deptinfo e on trmdept = e.dpicode left join branchinfo on trbbranch = bricode " 
						 + ",deptinfo d,storeinfo,emplinfo,operinfo where trbdept = d.dpicode and trbstore = sricode and trbempl = emicode " 
						 + "and trboperstamp = opicode and trbtype = '04'";
			sql = AIMS.Public.Common.Utils.SQLMake(sql,"trbtimestamp",">=",System.DateTime.Now.Date.ToString());
			sql = AIMS.Public.Common.Utils.SQLMake(sql,"trbtimestamp","<",System.DateTime.Now.Date.AddDays(1).ToString());
			sql += " order by trbcode";
			AIMS.Public.Common.Result rslt = AIMS.Public.Data.SQL.SQLQuery(sql,ref dsGoodsSend);
			if(!rslt.Ret)
			{
				XtraMessageBox.Show(rslt.Message,"错误",MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
				return;
			}
			gcGoodsSend.DataSource = dsGoodsSend.Tables[0];
		}

		private void RecvRejectQry()
		{
			// Reads vnormalbill with trbtype '07'. Apart from the branch left join, the joins are
			// inner, so a bill missing its dept, store, employee or operator row is dropped.
			string sql = "select trbtimestamp,trbcode,trbtype,dpiname,sriname,eminame,briname,trbnum,trbamt,trboffer,trbsettl,opiname "
						 + "from vnormalbill left join branchinfo on trbbranch = bricode" 
						 + ",deptinfo,storeinfo,emplinfo,operinfo where trbdept = dpicode and trbstore = sricode and trbempl = emicode " 
						 + "and trboperstamp = opicode and trbtype = '07'";
			sql = AIMS.Public.Common.Utils.SQLMake(sql,"trbtimestamp",">=",System.DateTime.Now.Date.ToString());
			sql = AIMS.Public.Common.Utils.SQLMake(sql,"trbtimestamp","<",System.DateTime.Now.Date.AddDays(1).ToString());
			sql += " order by trbcode";
			AIMS.Public.Common.Result rslt = AIMS.Public.Data.SQL.SQLQuery(sql,ref dsRecvReject);
			if(!rslt.Ret)
			{
				XtraMessageBox.Show(rslt.Message,"错误",MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
				return;
			}
			gcRecvReject.DataSource = dsRecvReject.Tables[0];
		}

		private void SendRejectQry()
		{
			// Same shape as RecvRejectQry, but for trbtype '08'.
			string sql = "select trbtimestamp,trbcode,trbtype,dpiname,sriname,eminame,briname,trbnum,trbamt,trboffer,trbsettl,opiname "
						 + "from vnormalbill left join branchinfo on trbbranch = bricode" 
						 + ",deptinfo,storeinfo,emplinfo,operinfo where trbdept = dpicode and trbstore = sricode and trbempl = emicode " 
						 + "and trboperstamp = opicode and trbtype = '08'";
			sql = AIMS.Public.Common.Utils.SQLMake(sql,"trbtimestamp",">=",System.DateTime.Now.Date.ToString());
			sql = AIMS.Public.Common.Utils.SQLMake(sql,"trbtimestamp","<",System.DateTime.Now.Date.AddDays(1).ToString());
			sql += " order by trbcode";
			AIMS.Public.Common.Result rslt = AIMS.Public.Data.SQL.SQLQuery(sql,ref dsSendReject);
			if(!rslt.Ret)
			{
				XtraMessageBox.Show(rslt.Message,"错误",MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
				return;
			}
			gcSendReject.DataSource = dsSendReject.Tables[0];
		}

		private void MoneyRecvQry()
		{
			// Returns one row per moneyitem line, not per bill. The line must belong to subject
			// '0101' or to a child of '0102', and it must have a positive debit. The left joins
			// keep lines whose bill has no dept, employee or branch row.
			string sql = "select trbtimestamp,trbcode,trbtype,bltname,dpiname,eminame,briname,sbiname,mnidebit,mnicredit "
						 + "from moneyitem,subjectinfo,billtype,vnormalbill left join deptinfo on trbdept = dpicode "
						 + "left join emplinfo on trbempl = emicode left join branchinfo on trbbranch = bricode where mnibill = trbcode "
						 + "and mnisubject = sbicode and trbtype = bltcode and (sbicode = '0101' or sbiparent = '0102') and mnidebit > 0";
			sql = AIMS.Public.Common.Utils.SQLMake(sql,"trbtimestamp",">=",System.DateTime.Now.Date.ToString());
			sql = AIMS.Public.Common.Utils.SQLMake(sql,"trbtimestamp","<",System.DateTime.Now.Date.AddDays(1).ToString());
			// The result is ordered by time rather than by bill code, so lines from one bill stay
			// next to each other only if they share the bill's timestamp.
			sql += " order by trbtimestamp";
			AIMS.Public.Common.Result rslt = AIMS.Public.Data.SQL.SQLQuery(sql,ref dsMoneyRecv);
			if(!rslt.Ret)
			{
				XtraMessageBox.Show(rslt.Message,"错误",MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
				return;
			}
			gcMoneyRecv.DataSource = dsMoneyRecv.Tables[0];
		}

		private void MoneySendQry()
		{
			// Mirror of MoneyRecvQry that keeps only lines with a positive credit, using the same
			// subject filter.
			string sql = "select trbtimestamp,trbcode,trbtype,bltname,dpiname,eminame,briname,sbiname,mnidebit,mnicredit "
						 + "from moneyitem,subjectinfo,billtype,vnormalbill left join deptinfo on trbdept = dpicode "
						 + "left join emplinfo on trbempl = emicode left join branchinfo on trbbranch = bricode where mnibill = trbcode "
						 + "and mnisubject = sbicode and trbtype = bltcode and (sbicode = '0101' or sbiparent = '0102') and mnicredit > 0";
			sql = AIMS.Public.Common.Utils.SQLMake(sql,"trbtimestamp",">=",System.DateTime.Now.Date.ToString());
			sql = AIMS.Public.Common.Utils.SQLMake(sql,"trbtimestamp","<",System.DateTime.Now.Date.AddDays(1).ToString());
			sql += " order by trbtimestamp";
			AIMS.Public.Common.Result rslt = AIMS.Public.Data.SQL.SQLQuery(sql,ref dsMoneySend);
			if(!rslt.Ret)
			{
				XtraMessageBox.Show(rslt.Message,"错误",MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
				return;
			}
			gcMoneySend.DataSource = dsMoneySend.Tables[0];
		}

		private void DebitQry()
		{
			// Works out a running balance for each department on subject '0104', covering all
			// bills before tomorrow's midnight. The balance adds mnidebit-mnicredit only when the
			// subject's sbidirect is 'D'; any other direction adds 0. isnull turns a department
			// with no movements into 0. The outer query then drops zero balances and sorts the
			// largest first.
			string sql = "select * from " 
                         + " (select dpicode,dpiname, "
                         + " isnull((select sum(case sbidirect when 'D' then mnidebit-mnicredit else 0 end) from vnormalbill,moneyitem,subjectinfo where trbcode = mnibill " 
                         + " and mnisubject = sbicode and mnisubject = '0104' and trbdept = a.dpicode and trbtimestamp < '" + System.DateTime.Now.Date.AddDays(1).ToString() 
                         + "' ),0) as recvbal from deptinfo a) b where recvbal <> 0 order by recvbal desc";
			AIMS.Public.Common.Result rslt = AIMS.Public.Data.SQL.SQLQuery(sql,ref dsDebit);
			if(!rslt.Ret)
			{
				XtraMessageBox.Show(rslt.Message,"错误",MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
				return;
			}
			gcDebit.DataSource = dsDebit.Tables[0];
		}

		private void CreditQry()
		{
			// Mirror of DebitQry for subject '0201', summing mnicredit-mnidebit only when
			// sbidirect is 'C'. Zero balances are filtered out in the same way.
			string sql = "select * from " 
            			+ " (select dpicode,dpiname, "
            			+ " isnull((select sum(case sbidirect when 'C' then mnicredit-mnidebit else 0 end) from vnormalbill,moneyitem,subjectinfo where trbcode = mnibill " 
            			+ " and mnisubject = sbicode and mnisubject = '0201' and trbdept = a.dpicode and trbtimestamp < '" + System.DateTime.Now.Date.AddDays(1).ToString()
            			+ "' ),0) as sendbal from deptinfo a) b where sendbal <> 0 order by sendbal desc";
			AIMS.Public.Common.Result rslt = AIMS.Public.Data.SQL.SQLQuery(sql,ref dsCredit);
			if(!rslt.Ret)
			{
				XtraMessageBox.Show(rslt.Message,"错误",MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
				return;
			}
			gcCredit.DataSource = dsCredit.Tables[0];
		}

		private void IncomeQry()
		{
			// Returns one row for each subject whose code starts with '03' or '04'. Derived table
			// a totals today's movements and b totals them from January 1 of this year up to
			// tomorrow's midnight. sbidirect decides the sign: 'D' gives debit-credit, anything
			// else gives credit-debit. For example, a 'C' subject with today's credit 500 and
			// debit 100 gets sbimonth 400. Subjects with no movements get 0 through isnull.
			string sql = "select 0 as sort,sbicode,sbiname, " 
						+ "isnull(case sbidirect when 'D' then mdebit-mcredit else mcredit-mdebit end, 0) as sbimonth, " 
						+ "isnull(case sbidirect when 'D' then tdebit-tcredit else tcredit-tdebit end, 0) as sbitotal " 
						+ "from subjectinfo left join" 
						+ "(select mnisubject,sum(mnidebit) as mdebit,sum(mnicredit) as mcredit from vnormalbill,moneyitem "
						+ " where trbcode = mnibill and trbtimestamp >= '"+ System.DateTime.Now.Date.ToString() + "' and trbtimestamp < '" + System.DateTime.Now.Date.AddDays(1).ToString() + "' "
						+ " group by mnisubject) a on sbicode = a.mnisubject " 
						+ "left join(select mnisubject,sum(mnidebit) as tdebit,sum(mnicredit) as tcredit from vnormalbill,moneyitem "
						+ " where trbcode = mnibill and trbtimestamp >= '"+ System.DateTime.Now.Date.ToString("yyyy-01-01") + "' and trbtimestamp < '" + System.DateTime.Now.Date.AddDays(1).ToString() + "' "
						+ " group by mnisubject) b on sbicode = b.mnisubject "
						+ "where left(sbicode,2) = '03' or left(sbicode,2) = '04' "
						+ "union select 1 as sort,'' as sbicode,'收入-支出' as sbiname, "
						+ "(select sum(mnicredit - mnidebit) from vnormalbill,moneyitem where trbcode = mnibill and trbtimestamp >= '"+ System.DateTime.Now.Date.ToString() + "' and trbtimestamp < '" + System.DateTime.Now.Date.AddDays(1).ToString() + "' "
						+ " and (left(mnisubject,2) = '03' or left(mnisubject,2) = '04') ) as sbimonth, "
						+ "(select sum(mnicredit - mnidebit) from vnormalbill,moneyitem where trbcode = mnibill and trbtimestamp >= '"+ System.DateTime.Now.Date.ToString("yyyy-01-01") + "' and trbtimestamp < '" + System.DateTime.Now.Date.AddDays(1).ToString() + "' "
						+ " and (left(mnisubject,2) = '03' or left(mnisubject,2) = '04') ) as sbitotal order by sort,sbicode";
			AIMS.Public.Common.Result rslt = AIMS.Public.Data.SQL.SQLQuery(sql,ref dsIncome);
			if(!rslt.Ret)
			{
				XtraMessageBox.Show(rslt.Message,"错误",MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
				return;
			}
			gcIncome.DataSource = dsIncome.Tables[0];
		}

		private void AssetQry()
		{
			// Same structure as IncomeQry, but for subjects with code prefixes '01' and '02'.
			string sql = "select 0 as sort,sbicode,sbiname, " 
						+ "isnull(case sbidirect when 'D' then mdebit-mcredit else mcredit-mdebit end, 0) as sbimonth, " 
						+ "isnull(case sbidirect when 'D' then tdebit-tcredit else tcredit-tdebit end, 0) as sbitotal " 
						+ "from subjectinfo left join" 
						+ "(select mnisubject,sum(mnidebit) as mdebit,sum(mnicredit) as mcredit from vnormalbill,moneyitem "
						+ " where trbcode = mnibill and trbtimestamp >= '"+ System.DateTime.Now.Date.ToString() + "' and trbtimestamp < '" + System.DateTime.Now.Date.AddDays(1).ToString() + "' "
						+ " group by mnisubject) a on sbicode = a.mnisubject " 
						+ "left join(select mnisubject,sum(mnidebit) as tdebit,sum(mnicredit) as tcredit from vnormalbill,moneyitem "
						+ " where trbcode = mnibill and trbtimestamp >= '"+ System.DateTime.Now.Date.ToString("yyyy-01-01") + "' and trbtimestamp < '" + System.DateTime.Now.Date.AddDays(1).ToString() + "' "
						+ " group by mnisubject) b on sbicode = b.mnisubject "
						+ "where left(sbicode,2) = '01' or left(sbicode,2) = '02' "
						+ "union select 1 as sort,'' as sbicode,'资产-负债' as sbiname, "
						+ "(select sum(mnidebit - mnicredit) from vnormalbill,moneyitem where trbcode = mnibill and trbtimestamp >= '"+ System.DateTime.Now.Date.ToString() + "' and trbtimestamp < '" + System.DateTime.Now.Date.AddDays(1).ToString() + "' "
						+ " and (left(mnisubject,2) = '01' or left(mnisubject,2) = '02') ) as sbimonth, "
						+ "(select sum(mnidebit - mnicredit) from vnormalbill,moneyitem where trbcode = mnibill and trbtimestamp >= '"+ System.DateTime.Now.Date.ToString("yyyy-01-01") + "' and trbtimestamp < '" + System.DateTime.Now.Date.AddDays(1).ToString() + "' "
						+ " and (left(mnisubject,2) = '01' or left(mnisubject,2) = '02') ) as sbitotal order by sort,sbicode";
			AIMS.Public.Common.Result rslt = AIMS.Public.Data.SQL.SQLQuery(sql,ref dsAsset);
			if(!rslt.Ret)
			{
				XtraMessageBox.Show(rslt.Message,"错误",MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
				return;
			}
			gcAsset.DataSource = dsAsset.Tables[0];
		}

		private void EmplQry()
		{
			// Ranks employees by the absolute sum of stiamt on trbtype '04' bills. row_number
			// gives ranks 1, 2, 3 and so on, and ranks 1–9 keep their own id. Every lower rank is
			// regrouped under the id '其他' and summed. For example, 12 employees give 9 rows plus
			// one '其他' row holding ranks 10–12. Any id with no emplinfo match, '其他' included, is
			// labelled '其他'.
			string sql = "select case when eminame is null then '其他' else eminame end as name,amt from ( "
						 + "select case when rn<10 then id else '其他' end as id,sum(amt) as amt from ( "
						 + "select *,row_number() over(order by amt desc) as rn from (select trbempl as id,abs(sum(stiamt)) as amt " 
						 + "from vnormalbill,stockitem where trbcode = stibill and trbtype = '04'";
			sql = AIMS.Public.Common.Utils.SQLMake(sql,"trbtimestamp",">=",System.DateTime.Now.Date.ToString());
			// The lower bound is today's midnight and the upper bound is the same date one year
			// later.
			sql = AIMS.Public.Common.Utils.SQLMake(sql,"trbtimestamp","<",System.DateTime.Now.Date.AddYears(1).ToString());
			sql += " group by trbempl) a ) b group by case when rn<10 then id else '其他' end ) c left join emplinfo on c.id = emicode order by amt desc";
			AIMS.Public.Common.Result rslt = AIMS.Public.Data.SQL.SQLQuery(sql,ref dsEmpl);
			if(!rslt.Ret)
			{
				XtraMessageBox.Show(rslt.Message,"错误",MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
				return;
			}
			// DataSource is set before the series mapping. The "金额" series takes its arguments
			// from the name column and its values from amt.
			ccEmpl.DataSource = dsEmpl.Tables[0];
			ccEmpl.Series["金额"].ArgumentDataMember = "name";
			ccEmpl.Series["金额"].ValueDataMembersSerializable = "amt";
		}

		private void BranchQry()
		{
			// Same top-9-plus-'其他' ranking as EmplQry, but grouped by trbbranch and labelled from
			// branchinfo.
			string sql = "select case when briname is null then '其他' else briname end as name,amt from ( "
						 + "select case when rn<10 then id else '其他' end as id,sum(amt) as amt from ( "
						 + "select *,row_number() over(order by amt desc) as rn from (select trbbranch as id,abs(sum(stiamt)) as amt " 
						 + "from vnormalbill,stockitem where trbcode = stibill and trbtype = '04'";
			sql = AIMS.Public.Common.Utils.SQLMake(sql,"trbtimestamp",">=",System.DateTime.Now.Date.ToString());
			sql = AIMS.Public.Common.Utils.SQLMake(sql,"trbtimestamp","<",System.DateTime.Now.Date.AddYears(1).ToString());
			sql += " group by trbbranch) a ) b group by case when rn<10 then id else '其他' end ) c left join branchinfo on c.id = bricode order by amt desc";
			AIMS.Public.Common.Result rslt = AIMS.Public.Data.SQL.SQLQuery(sql,ref dsBranch);
			if(!rslt.Ret)
			{
				XtraMessageBox.Show(rslt.Message,"错误",MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
				return;
			}
			// The branch result is bound to ccEmpl and replaces whatever that chart was showing.
			ccEmpl.DataSource = dsBranch.Tables[0];
			ccEmpl.Series["金额"].ArgumentDataMember = "name";
			ccEmpl.Series["金额"].ValueDataMembersSerializable = "amt";
		}

		private void GoodsQry()
		{
			// Ranks goods by sum(sticost*stinum) over all bills, with no date filter and no abs.
			// It then keeps the top nine and folds the rest into '其他', as in EmplQry.
			string sql = "select case when gdiname is null then '其他' else gdiname end as name,amt from ( "
						 + "select case when rn<10 then id else '其他' end as id,sum(amt) as amt from ( "
						 + "select *,row_number() over(order by amt desc) as rn from (select stigoods as id,sum(sticost*stinum) as amt " 
						 + "from vnormalbill,stockitem where trbcode = stibill group by stigoods) a ) b group by case when rn<10 then id else '其他' end ) c left join goodsinfo on c.id = gdicode order by amt desc";
			AIMS.Public.Common.Result rslt = AIMS.Public.Data.SQL.SQLQuery(sql,ref dsGoods);
			if(!rslt.Ret)
			{
				XtraMessageBox.Show(rslt.Message,"错误",MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
				return;
			}
			ccGoods.DataSource = dsGoods.Tables[0];
			ccGoods.Series["金额"].ArgumentDataMember = "name";
			ccGoods.Series["金额"].ValueDataMembersSerializable = "amt";
		}

		private void MoneyQry()
		{
			// Lists subject '0101' and the children of '0102', with amounts from vmoneylist.
			// Because of the left join, a subject with no vmoneylist row still appears, with a
			// null amt.
			string sql = "select sbiname as name,mnlamt as amt from subjectinfo left join vmoneylist on sbicode = mnlsubject where sbicode = '0101' or sbiparent = '0102'";
			sql += " order by sbicode";
			AIMS.Public.Common.Result rslt = AIMS.Public.Data.SQL.SQLQuery(sql,ref dsMoney);
			if(!rslt.Ret)
			{
				XtraMessageBox.Show(rslt.Message,"错误",MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
				return;
			}
			ccMoney.DataSource = dsMoney.Tables[0];
			ccMoney.Series["金额"].ArgumentDataMember = "name";
			ccMoney.Series["金额"].ValueDataMembersSerializable = "amt";
		}

		private void BuyQry()
		{
			// Totals trbamt for trbtype '04'... no, for trbtype '03' bills by day. Style 120 turns
			// a timestamp into 'yyyy-mm-dd hh:mi:ss', so varchar(10) keeps only the 'yyyy-mm-dd'
			// part, which is converted back to a datetime for the chart axis.
			string sql = "select convert(datetime,convert(varchar(10), trbtimestamp, 120)) as date,sum(trbamt) as amt from vnormalbill where trbtype = '03'";
			// The window runs from January 1 of this year up to, but not including, January 1 of
			// next year. In the format string "yyyy-01-01", only yyyy is replaced; the rest is
			// copied as literal text.
			sql = AIMS.Public.Common.Utils.SQLMake(sql,"trbtimestamp",">=",System.DateTime.Now.Date.ToString("yyyy-01-01"));
			sql = AIMS.Public.Common.Utils.SQLMake(sql,"trbtimestamp","<",System.DateTime.Now.Date.AddYears(1).ToString("yyyy-01-01"));
			sql += " group by convert(varchar(10), trbtimestamp, 120)";
			// Index 1 switches to monthly totals, index 2 to yearly totals, and any other index
			// stays daily.
			if(edtBuy.SelectedIndex == 1)
			{
				// This longer replacement must come before the generic varchar(10) replacement.
				// Otherwise that text would already read varchar(7) and would no longer match.
				// 'yyyy-mm' alone would then be converted without the '-01' needed to make it a
				// full date.
				sql = sql.Replace("convert(datetime,convert(varchar(10), trbtimestamp, 120))",
					              "convert(datetime,convert(varchar(7), trbtimestamp, 120) + '-01')");
				sql = sql.Replace("varchar(10)",
					              "varchar(7)");
			}
			else if(edtBuy.SelectedIndex == 2)
			{
				// For yearly totals, both the select list and the GROUP BY cut the timestamp to
				// the four-character 'yyyy' string. The select list converts that string directly
				// to a datetime.
				sql = sql.Replace("varchar(10)",
					              "varchar(4)");
			}
			AIMS.Public.Common.Result rslt = AIMS.Public.Data.SQL.SQLQuery(sql,ref dsBuy);
			if(!rslt.Ret)
			{
				XtraMessageBox.Show(rslt.Message,"错误",MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
				return;
			}
			ccBuy.DataSource = dsBuy.Tables[0];
			ccBuy.Series["金额"].ArgumentDataMember = "date";
			ccBuy.Series["金额"].ValueDataMembersSerializable = "amt";
		}

		private void SellQry()
		{
			// Same as BuyQry, but for trbtype '04' bills, with the grouping chosen by edtSell.
			string sql = "select convert(datetime,convert(varchar(10), trbtimestamp, 120)) as date,sum(trbamt) as amt from vnormalbill where trbtype = '04'";
			sql = AIMS.Public.Common.Utils.SQLMake(sql,"trbtimestamp",">=",System.DateTime.Now.Date.ToString("yyyy-01-01"));
			sql = AIMS.Public.Common.Utils.SQLMake(sql,"trbtimestamp","<",System.DateTime.Now.Date.AddYears(1).ToString("yyyy-01-01"));
			sql += " group by convert(varchar(10), trbtimestamp, 120)";
			if(edtSell.SelectedIndex == 1)
			{
				sql = sql.Replace("convert(datetime,convert(varchar(10), trbtimestamp, 120))",
					              "convert(datetime,convert(varchar(7), trbtimestamp, 120) + '-01')");
				sql = sql.Replace("varchar(10)",
					              "varchar(7)");
			}
			else if(edtSell.SelectedIndex == 2)
			{
				sql = sql.Replace("varchar(10)",
					              "varchar(4)");
			}
			AIMS.Public.Common.Result rslt = AIMS.Public.Data.SQL.SQLQuery(sql,ref dsSell);
			if(!rslt.Ret)
			{
				XtraMessageBox.Show(rslt.Message,"错误",MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
				return;
			}
			ccSell.DataSource = dsSell.Tables[0];
			ccSell.Series["金额"].ArgumentDataMember = "date";
			ccSell.Series["金额"].ValueDataMembersSerializable = "amt";
		}

		private void SellWellQry()
		{
			// Compares each good's stock with what it sold over the last seven days: AddDays(-6)
			// up to tomorrow's midnight, today included. Sales are the negated sum of stinum on
			// trbtype '04' bills. rate is stinum/(stlnum+stinum)*100 rounded to two places; for
			// example, stlnum 30 and stinum 10 give 10/40 scaled by 100. When the denominator is
			// 0, the rate is 1*100. Only goods that appear in both the stock and sales subqueries
			// are returned.
			string sql = "select gdicode,gdiname,rate from goodsinfo, "
						 + "(select stlgoods,round((case stlnum+stinum when 0 then 1 else stinum/(stlnum+stinum) end)*100,2) rate from " 
						 + "(select stlgoods,sum(stlnum) as stlnum from vstocklist group by stlgoods) a, "
						 + "(select stigoods,sum(stinum)*(-1) as stinum from vnormalbill,stockitem where trbcode = stibill and trbtype = '04' and trbtimestamp >= '" + System.DateTime.Now.Date.AddDays(-6).ToString() 
						 + "' and trbtimestamp < '" + System.DateTime.Now.Date.AddDays(1).ToString() + "' "
						 + "group by stigoods) b where a.stlgoods = b.stigoods ) c where gdicode = stlgoods and rate > " + Utils.StrToFloatDef(edtWellRate.Text, 15) + " order by rate desc";
			AIMS.Public.Common.Result rslt = AIMS.Public.Data.SQL.SQLQuery(sql,ref dsSellWell);
			if(!rslt.Ret)
			{
				XtraMessageBox.Show(rslt.Message,"错误",MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
				return;
			}
			gcSellWell.DataSource = dsSellWell.Tables[0];
		}


		#endregion

		#region Windows 窗体设计器生成的代码

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// One DataSet per section. Each starts as null and is passed by ref to SQLQuery, which can
		/// assign it. Tables[0] is read only after that call reports success.
		/// </summary>
		DataSet dsGoodsRecv = null;
		DataSet dsGoodsSend = null;
		DataSet dsRecvReject = null;
		DataSet dsSendReject = null;
		DataSet dsMoneyRecv = null;
		DataSet dsMoneySend = null;

		/// <summary>
		/// These DataSets back the balance and summary grids and the charts, on the same by-ref
		/// pattern.
		/// </summary>
		DataSet dsDebit = null;
		DataSet dsCredit = null;
		DataSet dsIncome = null;
		DataSet dsAsset = null;
		DataSet dsGoods = null;
		DataSet dsMoney = null;
		DataSet dsBuy = null;
		DataSet dsSell = null;
		DataSet dsEmpl = null;
		DataSet dsBranch = null;
		DataSet dsSellWell = null;
		DataSet dsSellBad = null;
		DataSet dsShort = null;
		DataSet dsOver = null;
		#endregion
	}
}
