using System;
using System.Windows.Forms;
using DevExpress.XtraCharts;

namespace AIMS.Public.Forms
{
	/// <summary>
	/// 查询窗体基类
	/// </summary>
	public class BaseQuery : Form
	{
		/// <summary>
		/// 查询，由窗体重写以填充各面板
		/// </summary>
		protected virtual void Query()
		{
		}

		/// <summary>
		/// 图表标签：0 显示金额，1 显示百分比
		/// </summary>
		protected void SetMode(PointOptions options, int mode)
		{
			options.ValueNumericOptions.Format = mode == 1 ? NumericFormat.Percent : NumericFormat.Number;
		}

		/// <summary>
		/// 图表日期轴：0 按日，1 按月，2 按年
		/// </summary>
		protected void SetMode(ChartControl chart, int mode, DateTime begin, DateTime end)
		{
			((XYDiagram)chart.Diagram).AxisX.DateTimeMeasureUnit = mode == 2 ? DateTimeMeasurementUnit.Year : mode == 1 ? DateTimeMeasurementUnit.Month : DateTimeMeasurementUnit.Day;
		}
	}
}
