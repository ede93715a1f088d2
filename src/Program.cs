/*
 * Starts the application with the trade report as main window.
 */
using System;
using System.Windows.Forms;

namespace AIMS.Query
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new TradeReport());
		}
	}
}
