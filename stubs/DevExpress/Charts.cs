// Stand-in for the DevExpress charts, drawn with GDI+: only what the program calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraCharts
{
	public enum ViewType { Bar, Pie }

	public enum NumericFormat { Number, Percent }

	public enum DateTimeMeasurementUnit { Day, Month, Year }

	public class NumericOptions
	{
		private NumericFormat format;
		internal Control Chart;

		/// <summary>
		/// Number labels a point with its amount, Percent with its share of the total.
		/// </summary>
		public NumericFormat Format
		{
			get { return format; }
			set { format = value; Chart.Invalidate(); }
		}
	}

	public class PointOptions
	{
		public NumericOptions ValueNumericOptions { get; } = new NumericOptions();
	}

	public class Series
	{
		public Series(string name, ViewType view)
		{
			Name = name;
			View = view;
		}

		internal string Name { get; }
		internal ViewType View { get; }
		public string ArgumentDataMember { get; set; }
		public string ValueDataMembersSerializable { get; set; }
		public PointOptions PointOptions { get; } = new PointOptions();
	}

	public class SeriesCollection : List<Series>
	{
		internal Control Chart;

		public Series this[string name]
		{
			get { return Find(series => series.Name == name); }
		}

		public new void Add(Series series)
		{
			series.PointOptions.ValueNumericOptions.Chart = Chart;
			base.Add(series);
		}
	}

	public class Axis
	{
		public DateTimeMeasurementUnit DateTimeMeasureUnit { get; set; }
	}

	public class XYDiagram
	{
		public Axis AxisX { get; } = new Axis();
	}

	/// <summary>
	/// Draws the rows of its DataSource, each series as pie slices or bars labelled with argument
	/// and value; rows whose value is null are left out.
	/// </summary>
	public class ChartControl : Control
	{
		private static readonly Color[] palette = { Color.SteelBlue, Color.Orange, Color.SeaGreen, Color.IndianRed, Color.MediumPurple, Color.Goldenrod, Color.Teal, Color.Sienna, Color.HotPink, Color.Gray };
		private object dataSource;

		public ChartControl()
		{
			Series = new SeriesCollection { Chart = this };
			BackColor = Color.White;
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
		}

		public SeriesCollection Series { get; }
		/// <summary>
		/// Diagram is an XYDiagram in this stub whatever the views of the series. In DevExpress a
		/// chart of pie series has a SimpleDiagram instead, so a cast to XYDiagram fails there.
		/// </summary>
		public XYDiagram Diagram { get; } = new XYDiagram();

		public object DataSource
		{
			get { return dataSource; }
			set { dataSource = value; Invalidate(); }
		}

		/// <summary>
		/// In this stub each series is painted over the whole control, one on top of another, and
		/// bars get no axes, which a DevExpress XYDiagram draws.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			DataTable table = dataSource as DataTable;
			if (table == null)
			{
				return;
			}
			foreach (Series series in Series)
			{
				if (series.ValueDataMembersSerializable == null)
				{
					continue;
				}
				List<string> arguments = new List<string>();
				List<double> values = new List<double>();
				double total = 0;
				// Dates lie on a time axis, so in order of date; other arguments in the order of the rows.
				bool dates = table.Columns[series.ArgumentDataMember].DataType == typeof(DateTime);
				foreach (DataRow row in table.Select("", dates ? series.ArgumentDataMember : ""))
				{
					object value = row[series.ValueDataMembersSerializable];
					if (value != DBNull.Value)
					{
						double amount = Convert.ToDouble(value);
						arguments.Add(Argument(row[series.ArgumentDataMember]));
						values.Add(amount);
						total += Math.Abs(amount);
					}
				}
				bool percent = series.PointOptions.ValueNumericOptions.Format == NumericFormat.Percent;
				for (int i = 0; i < values.Count; i++)
				{
					arguments[i] += ": " + (percent ? (values[i] / total).ToString("P2") : values[i].ToString("N2"));
				}
				if (series.View == ViewType.Pie)
				{
					DrawPie(e.Graphics, arguments, values, total);
				}
				else
				{
					DrawBars(e.Graphics, arguments, values);
				}
			}
		}

		private string Argument(object argument)
		{
			if (!(argument is DateTime))
			{
				return argument.ToString();
			}
			DateTimeMeasurementUnit unit = Diagram.AxisX.DateTimeMeasureUnit;
			return ((DateTime)argument).ToString(unit == DateTimeMeasurementUnit.Day ? "yyyy-MM-dd" : unit == DateTimeMeasurementUnit.Month ? "yyyy-MM" : "yyyy");
		}

		private void DrawPie(Graphics graphics, List<string> labels, List<double> values, double total)
		{
			int size = Math.Min(Width, Height) - 40;
			if (size <= 0)
			{
				return;
			}
			RectangleF pie = new RectangleF((Width - size) / 2f, (Height - size) / 2f, size, size);
			float start = -90;
			for (int i = 0; i < values.Count; i++)
			{
				float sweep = (float)(360 * Math.Abs(values[i]) / total);
				using (Brush brush = new SolidBrush(palette[i % palette.Length]))
				{
					graphics.FillPie(brush, pie.X, pie.Y, pie.Width, pie.Height, start, sweep);
				}
				double angle = (start + sweep / 2) * Math.PI / 180;
				PointF at = new PointF(Width / 2f + (float)(Math.Cos(angle) * size * 0.35), Height / 2f + (float)(Math.Sin(angle) * size * 0.35));
				SizeF text = graphics.MeasureString(labels[i], Font);
				graphics.DrawString(labels[i], Font, Brushes.Black, at.X - text.Width / 2, at.Y - text.Height / 2);
				start += sweep;
			}
		}

		private void DrawBars(Graphics graphics, List<string> labels, List<double> values)
		{
			double top = 0, bottom = 0;
			values.ForEach(value => { top = Math.Max(top, value); bottom = Math.Min(bottom, value); });
			if (values.Count == 0 || top == bottom)
			{
				return;
			}
			float line = Font.Height, scale = (float)((Height - 4 * line) / (top - bottom)), zero = 2 * line + (float)(top * scale);
			float width = (float)Width / values.Count;
			graphics.DrawLine(Pens.Gray, 0, zero, Width, zero);
			for (int i = 0; i < values.Count; i++)
			{
				float y = zero - (float)(values[i] * scale), upper = Math.Min(y, zero);
				using (Brush brush = new SolidBrush(palette[i % palette.Length]))
				{
					graphics.FillRectangle(brush, i * width + width * 0.15f, upper, width * 0.7f, Math.Abs(y - zero));
				}
				SizeF text = graphics.MeasureString(labels[i], Font);
				graphics.DrawString(labels[i], Font, Brushes.Black, i * width + (width - text.Width) / 2, upper - line);
			}
		}
	}
}
