// Stand-in for Microsoft SQL Server: an ADO.NET provider whose connections, commands and
// parameters are Npgsql's, so that the program's Transact-SQL runs on a local PostgreSQL.
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Npgsql;

namespace SqlServer
{
	public class SqlServerFactory : DbProviderFactory
	{
		public static readonly SqlServerFactory Instance = new SqlServerFactory();

		public override DbConnection CreateConnection()
		{
			return new NpgsqlConnection();
		}

		public override DbCommand CreateCommand()
		{
			return new NpgsqlCommand();
		}

		public override DbParameter CreateParameter()
		{
			return new NpgsqlParameter();
		}

		public override DbDataAdapter CreateDataAdapter()
		{
			return new Adapter();
		}

		/// <summary>
		/// Maps the two spellings of convert that PostgreSQL can't parse onto the functions of
		/// sqlserver.sql before filling.
		/// </summary>
		private class Adapter : DbDataAdapter
		{
			protected override int Fill(DataSet dataSet, int startRecord, int maxRecords, string srcTable, IDbCommand command, CommandBehavior behavior)
			{
				string sql = Regex.Replace(command.CommandText, @"convert\(varchar\((\d+)\),", "convert_varchar($1,", RegexOptions.IgnoreCase);
				command.CommandText = Regex.Replace(sql, @"convert\(datetime,", "convert_datetime(", RegexOptions.IgnoreCase);
				return base.Fill(dataSet, startRecord, maxRecords, srcTable, command, behavior);
			}
		}
	}
}
