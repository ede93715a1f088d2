/*
 * Checks the trade overview window against a seeded database. The constructor wipes and reseeds
 * the tables through SQL.SQLQuery, with today 9:00, yesterday 9:00 and a year ago as @p0, @p1 and
 * @p2. Each test opens a TradeReport and reads the DataTables behind its grids and charts by
 * reflection on their field names, and Raise plays clicks, double-clicks and typing by calling
 * protected On methods. A timer closes every window titled 错误 and records it, so failed queries
 * are counted without blocking. Parallel runs are off because every test reseeds one database and
 * shares Application.OpenForms.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AIMS.Public.Common;
using AIMS.Public.Data;
using AIMS.Query;
using DevExpress.XtraCharts;
using DevExpress.XtraGrid;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Each test seeds the database aims_test (stubs/SqlServer/start aims_test), then opens the
	/// window as Program does and reads what it bound.
	/// </summary>
	public class TradeReportTests : IDisposable
	{
		// Today's bills, one of the day before (S2), one of last year (S4) and one that is not normal (S3).
		const string Seed = "delete from tradebill;delete from stockitem;delete from moneyitem;delete from goodsinfo;delete from deptinfo;"
			+ "delete from storeinfo;delete from emplinfo;delete from operinfo;delete from branchinfo;"
			+ "delete from subjectinfo where sbicode not in ('0101','0102','0104','0201');"
			+ "insert into deptinfo values ('D1','一部'),('D2','二部'),('D3','三部');insert into storeinfo values ('S1','总仓');"
			+ "insert into emplinfo values ('E1','张三'),('E2','李四');insert into operinfo values ('O1','管理员');"
			+ "insert into branchinfo values ('B1','总店'),('B2','分店');"
			+ "insert into subjectinfo values ('010201','工行','0102','D'),('010202','建行','0102','D'),('0301','销售收入','03','C'),('0401','进货支出','04','D');"
			+ "insert into tradebill values ('R1','03',@p0,'D1','S1','E1','B1','O1',66,66,0,66,'1'),('S1','04',@p0,'D2','S1','E1','B1','O1',1,60,5,60,'1'),"
			+ "('S2','04',@p1,'D1','S1','E2','B2','O1',1,40,0,40,'1'),('S3','04',@p0,'D1','S1','E2','B2','O1',1,30,0,30,'0'),"
			+ "('S4','04',@p2,'D1','S1','E2','B2','O1',1,20,0,20,'1'),('S5','04',@p0,'D1','S1','E2','B1','O1',1,25,0,25,'1'),"
			+ "('P1','07',@p0,'D1','S1','E1','B1','O1',0,0,0,0,'1'),('X1','08',@p0,'D2','S1','E1','B1','O1',0,0,0,0,'1');"
			+ "insert into stockitem values ('S1','G11',-1,1,-60),('S2','G11',-1,1,-40),('S3','G11',-1,1,-30),('S4','G11',-1,1,-20),('S5','G11',-1,1,-25);"
			+ "insert into moneyitem values ('S1','0101',50,0),('S1','0104',10,0),('S1','0301',0,60),('S2','0101',25,0),('S2','0104',15,0),('S2','0301',0,40),"
			+ "('R1','010201',0,46),('R1','0201',0,20),('R1','0401',66,0),('S3','0101',30,0);";
		/// <summary>
		/// Other is yesterday. Near the start of a month or year it falls in the previous one, so
		/// several tests compare its month or year with today's and choose their expected totals
		/// from that.
		/// </summary>
		static readonly DateTime Today = DateTime.Now.Date, Other = Today.AddDays(-1);
		// Closes the message boxes that failed queries show, so that no test waits on one.
		readonly Timer closer = new Timer { Interval = 200 };
		readonly List<string> errors = new List<string>();
		TradeReport form;

		public TradeReportTests()
		{
			// A Windows Forms timer ticks from the message loop, which a modal MessageBox keeps
			// pumping, so the box of a failed query is closed while its Show call still waits.
			closer.Tick += delegate
			{
				foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Text == "错误").ToList())
				{
					errors.Add(box.Text);
					box.Close();
				}
			};
			closer.Start();
			// Adds goods G01 to G11, with {0:00} padding to two digits, each with an R1 stock line
			// of quantity and amount n. Only G01 gets 100 and only G02 gets 1 in the last two
			// goodsinfo columns, which StockAlarms expects to show as short and over.
			string goods = string.Join(";", Enumerable.Range(1, 11).Select(i => string.Format(
				"insert into goodsinfo values ('G{0:00}','商品{0}',{1},{2});insert into stockitem values ('R1','G{0:00}',{0},1,{0})", i, i == 1 ? 100 : 0, i == 2 ? 1 : 0)));
			Exec(Seed + goods, Today.AddHours(9), Other.AddHours(9), Today.AddYears(-1));
		}

		public void Dispose()
		{
			closer.Dispose();
			// Disposes every open form, including bill windows OpenBill opened, so the next test's
			// Application.OpenForms holds only what it opens.
			Application.OpenForms.Cast<Form>().ToList().ForEach(f => f.Dispose());
		}

		static void Exec(string sql, params object[] values)
		{
			DataSet ds = null;
			Result r = SQL.SQLQuery(sql, ref ds, values);
			Assert.True(r.Ret, r.Message);
		}

		void Open()
		{
			form = new TradeReport();
			form.Show();
		}

		T Field<T>(string name)
		{
			return (T)typeof(TradeReport).GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(form);
		}

		DataTable Table(string name)
		{
			object control = Field<object>(name);
			return (DataTable)(control is ChartControl ? ((ChartControl)control).DataSource : ((GridControl)control).DataSource);
		}

		object[] Col(string name, string column)
		{
			return Table(name).Rows.Cast<DataRow>().Select(row => row[column]).ToArray();
		}

		/// <summary>
		/// Raises a control's event as a user's click, double-click or typing does.
		/// </summary>
		void Raise(string name, string method)
		{
			// The MethodInfo comes from Control, but Invoke still dispatches virtually, so
			// GridControl's OnDoubleClick override runs and forwards to GridView.DoubleClick.
			typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Field<Control>(name), new object[] { EventArgs.Empty });
		}

		/// <summary>
		/// Clicks a chart's 百分比 button, then its 金额 button, and checks how its points are labelled after each.
		/// </summary>
		void LabelButtons(string chart, string percent, string number)
		{
			NumericOptions labels = Field<ChartControl>(chart).Series["金额"].PointOptions.ValueNumericOptions;
			Raise(percent, "OnClick");
			Assert.Equal(NumericFormat.Percent, labels.Format);
			Raise(number, "OnClick");
			Assert.Equal(NumericFormat.Number, labels.Format);
		}

		[Fact]
		public void StartFillsEveryPanel()
		{
			Open();
			Assert.Equal("交易概况", form.Text);
			string[] panels = typeof(TradeReport).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.Select(f => f.Name).Where(n => n.StartsWith("gc") || n.StartsWith("cc")).ToArray();
			Assert.Equal(19, panels.Length);
			Assert.All(panels, name => Assert.NotEmpty(Table(name).Rows));
			Assert.All(panels, name => Assert.Same(form, Field<Control>(name).FindForm()));
			Assert.All(panels.Where(n => n.StartsWith("gc")), name => Assert.All(Field<GridControl>(name).MainView.Columns,
				column => Assert.True(Table(name).Columns.Contains(column.FieldName), name + " " + column.FieldName)));
		}

		[Fact]
		public void TodaysGoodsBills()
		{
			Open();
			// Only today's bills appear. Yesterday's S2 and last year's S4 are absent, while S3 is
			// listed with S1 and S5 even though its last column is '0'.
			Assert.Equal(new object[] { "R1" }, Col("gcGoodsRecv", "trbcode"));
			Assert.Equal(new object[] { "S1", "S3", "S5" }, Col("gcGoodsSend", "trbcode"));
			Assert.Equal(new object[] { 1m, 54m }, new[] { "cost", "profit" }.Select(c => Table("gcGoodsSend").Rows[0][c]));
			Assert.Equal(new object[] { "P1" }, Col("gcRecvReject", "trbcode"));
			Assert.Equal(new object[] { "X1" }, Col("gcSendReject", "trbcode"));
		}

		[Fact]
		public void TodaysMoney()
		{
			Open();
			// S3 also debits 0101 today but is left out here, unlike in gcGoodsSend; S2 is
			// yesterday's.
			Assert.Equal(new object[] { "S1" }, Col("gcMoneyRecv", "trbcode"));
			Assert.Equal(new object[] { 50m }, Col("gcMoneyRecv", "mnidebit"));
			Assert.Equal(new object[] { "工行" }, Col("gcMoneySend", "sbiname"));
			Assert.Equal(new object[] { 46m }, Col("gcMoneySend", "mnicredit"));
		}

		[Fact]
		public void BalancesPerDepartment()
		{
			Open();
			// These sums take in every date. D1's recvbal of 15 matches yesterday's S2 line on
			// 0104 and D2's 10 matches the S1 line, while D1's sendbal of 20 is R1's 0201 credit.
			Assert.Equal(new object[] { "D1", "D2" }, Col("gcDebit", "dpicode"));
			Assert.Equal(new object[] { 15m, 10m }, Col("gcDebit", "recvbal"));
			Assert.Equal(new object[] { "D1" }, Col("gcCredit", "dpicode"));
			Assert.Equal(new object[] { 20m }, Col("gcCredit", "sendbal"));
		}

		[Fact]
		public void IncomeAndAssets()
		{
			Open();
			bool sameYear = Other.Year == Today.Year;
			Assert.Equal(new object[] { "销售收入", "进货支出", "收入-支出" }, Col("gcIncome", "sbiname"));
			Assert.Equal(new object[] { 60m, 66m, -6m }, Col("gcIncome", "sbimonth"));
			// sbitotal adds yesterday's S2 income of 40 only when yesterday is in this year: 60 +
			// 40 = 100 and 100 − 66 = 34. Otherwise it is 60, and 60 − 66 = −6.
			Assert.Equal(new object[] { sameYear ? 100m : 60m, 66m, sameYear ? 34m : -6m }, Col("gcIncome", "sbitotal"));
			Assert.Equal(new object[] { 50m, 0m, -46m, 0m, 10m, 20m, -6m }, Col("gcAsset", "sbimonth"));
			Assert.Equal(sameYear ? 34m : -6m, Table("gcAsset").Rows[6]["sbitotal"]);
		}

		[Fact]
		public void GoodsChartFoldsAllButTheTopNine()
		{
			Open();
			Assert.Equal(10, Table("ccGoods").Rows.Count);
			Assert.Equal(3m, Table("ccGoods").Select("name = '其他'").Single()["amt"]);
			LabelButtons("ccGoods", "btnGPercent", "btnGNumber");
		}

		[Fact]
		public void MoneyChart()
		{
			Open();
			// 现金's 75 is S1's 50 plus yesterday's S2 25 on 0101, with S3's 30 not counted. 建行 has
			// no lines, so its amt is DBNull, which the chart leaves out.
			Assert.Equal(new object[] { "现金", "工行", "建行" }, Col("ccMoney", "name"));
			Assert.Equal(new object[] { 75m, -46m, DBNull.Value }, Col("ccMoney", "amt"));
		}

		[Fact]
		public void BuyAndSellChartsRegroup()
		{
			Open();
			bool sameYear = Other.Year == Today.Year;
			// By day, today's 85 is S1's 60 plus S5's 25, with S3 left out. Yesterday's 40 is a
			// point only when yesterday is in this year, and otherwise Skip(1) drops it.
			Assert.Equal(new object[] { sameYear ? 40m : 85m, 85m }.Skip(sameYear ? 0 : 1), Table("ccSell").Select("", "date").Select(row => row["amt"]));
			Raise("btnSMonth", "OnClick");
			// By month, this month's row adds yesterday's 40 when yesterday is in the same month:
			// 85 + 40 = 125. DataTable.Select takes date literals between # signs in
			// month/day/year order.
			Assert.Equal(Other.Month == Today.Month ? 125m : 85m, Table("ccSell").Select("date = #" + new DateTime(Today.Year, Today.Month, 1).ToString("MM/dd/yyyy") + "#").Single()["amt"]);
			Raise("btnSYear", "OnClick");
			Assert.Equal(new object[] { new DateTime(Today.Year, 1, 1) }, Col("ccSell", "date"));
			Assert.Equal(new object[] { sameYear ? 125m : 85m }, Col("ccSell", "amt"));
			Assert.Equal(DateTimeMeasurementUnit.Year, Field<ChartControl>("ccSell").Diagram.AxisX.DateTimeMeasureUnit);
			Raise("btnBYear", "OnClick");
			Assert.Equal(new object[] { 66m }, Col("ccBuy", "amt"));
			Raise("btnBDay", "OnClick");
			Assert.Equal(new object[] { Today }, Col("ccBuy", "date"));
		}

		[Fact]
		public void SalesRankingByEmployeeOrBranch()
		{
			Open();
			Assert.Equal(new object[] { "张三", "李四" }, Col("ccEmpl", "name"));
			Raise("btnBranch", "OnClick");
			// Only 总店 (B1) has counted sales today, S1's 60 + S5's 25 = 85; 分店 has only S3, which
			// is not counted.
			Assert.Equal(new object[] { "总店" }, Col("ccEmpl", "name"));
			Assert.Equal(new object[] { 85m }, Col("ccEmpl", "amt"));
			Raise("btnEmpl", "OnClick");
			Assert.Equal(new object[] { 60m, 25m }, Col("ccEmpl", "amt"));
			LabelButtons("ccEmpl", "btnPercent", "btnNumber");
		}

		[Fact]
		public void SellWellAndBadFollowTheirRates()
		{
			Open();
			Assert.Equal(new object[] { 30m }, Col("gcSellWell", "rate"));
			Assert.Equal(10, Table("gcSellBad").Rows.Count);
			// Setting Text requeries at once. 31 empties the list while 31% brings G11 back, so
			// the two spellings do not give the same rate.
			Field<Control>("edtWellRate").Text = "31";
			Assert.Empty(Table("gcSellWell").Rows);
			Field<Control>("edtWellRate").Text = "31%";
			Assert.Equal(new object[] { "G11" }, Col("gcSellWell", "gdicode"));
			Field<Control>("edtBadRate").Text = "0";
			Assert.Empty(Table("gcSellBad").Rows);
		}

		[Fact]
		public void StockAlarms()
		{
			Open();
			Assert.Equal(new object[] { "G01" }, Col("gcShort", "gdicode"));
			Assert.Equal(new object[] { "G02" }, Col("gcOver", "gdicode"));
		}

		[Fact]
		public void DoubleClickOpensTheBill()
		{
			Open();
			string[] grids = { "gcGoodsRecv", "gcGoodsSend", "gcRecvReject", "gcSendReject", "gcMoneyRecv", "gcMoneySend" };
			string[] titles = { "进货 R1", "销售 S1", "进货退货 P1", "销售退货 X1", "销售 S1", "进货 R1" };
			for (int i = 0; i < grids.Length; i++)
			{
				GridControl grid = Field<GridControl>(grids[i]);
				// Setting CurrentCell makes row 0 the focused row, which the double-click handler
				// reads through FocusedRowHandle.
				grid.CurrentCell = grid.Rows[0].Cells[0];
				Raise(grids[i], "OnDoubleClick");
				Assert.Equal(titles[i], Application.OpenForms.Cast<Form>().Last().Text);
			}
			// S1's bill has one goods line, G11, and its money lines come sorted by subject: 0101,
			// 0104, 0301.
			SplitContainer bill = (SplitContainer)Application.OpenForms.Cast<Form>().First(f => f.Text == "销售 S1").Controls[0];
			Assert.Equal(new object[] { "商品11" }, ((DataTable)((GridControl)bill.Panel1.Controls[0]).DataSource).Rows.Cast<DataRow>().Select(r => r["gdiname"]));
			Assert.Equal(new object[] { "现金", "应收账款", "销售收入" }, ((DataTable)((GridControl)bill.Panel2.Controls[0]).DataSource).Rows.Cast<DataRow>().Select(r => r["sbiname"]));
		}

		[Fact]
		public void FailedQueryShowsItsMessageAndKeepsTheGrid()
		{
			Open();
			DataTable before = Table("gcSellWell");
			// Renaming goodsinfo makes both the sell-well requery and OpenBill fail; finally
			// restores the table even if a step throws.
			Exec("alter table goodsinfo rename to goodsinfo_gone");
			try
			{
				Field<Control>("edtWellRate").Text = "20";
				GridControl sales = Field<GridControl>("gcGoodsSend");
				sales.CurrentCell = sales.Rows[0].Cells[0];
				Raise("gcGoodsSend", "OnDoubleClick");
			}
			finally
			{
				Exec("alter table goodsinfo_gone rename to goodsinfo");
			}
			// There is one box per failed query. The grid must still hold the table it had, and no
			// bill window may stay open.
			Assert.Equal(new[] { "错误", "错误" }, errors);
			Assert.Same(before, Table("gcSellWell"));
			Assert.Single(before.Rows);
			Assert.Same(form, Application.OpenForms.Cast<Form>().Single());
		}

		[Fact]
		public void QueryErrorComesBackWithTheDatabasesMessage()
		{
			DataSet ds = null;
			Result r = SQL.SQLQuery("select * from nosuchtable", ref ds);
			Assert.False(r.Ret);
			Assert.Contains("nosuchtable", r.Message);
			// ds stays null because SQLQuery assigns it only after Fill succeeds.
			Assert.Null(ds);
		}

		[Fact]
		public void SQLMakeAppendsAQuotedCondition()
		{
			Assert.Equal("select * from t where a = 1 and b >= 'x''y'", Utils.SQLMake("select * from t where a = 1", "b", ">=", "x'y"));
			Assert.Equal("select * from t where b < '1'", Utils.SQLMake("select * from t", "b", "<", "1"));
			Assert.Equal("select * from (select * from t where a = 1) u where b = '1'", Utils.SQLMake("select * from (select * from t where a = 1) u", "b", "=", "1"));
			// The unclosed parenthesis is met only after the where while scanning backward, so
			// that where still counts and the condition is joined with and.
			Assert.Equal("select * from (select * from t where a = 1 and b = '1'", Utils.SQLMake("select * from (select * from t where a = 1", "b", "=", "1"));
		}
	}
}
