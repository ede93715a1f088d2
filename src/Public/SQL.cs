/*
 * Runs a query on the connection named AIMS in the configuration file and reports failure in the
 * returned Result instead of throwing: any exception leaves Ret false and puts its message in
 * Message. ds is assigned only after Fill succeeds, so on failure the caller's DataSet is left
 * untouched.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using AIMS.Public.Common;

namespace AIMS.Public.Data
{
	public class SQL
	{
		/// <summary>
		/// 执行查询，结果放入新的 ds；values 依次为参数 @p0、@p1……
		/// 连接串与数据提供程序取自配置文件中的 AIMS 连接
		/// </summary>
		public static Result SQLQuery(string sql, ref DataSet ds, params object[] values)
		{
			Result rslt = new Result();
			try
			{
				ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings["AIMS"];
				DbProviderFactory factory = DbProviderFactories.GetFactory(settings.ProviderName);
				using (DbConnection conn = factory.CreateConnection())
				{
					conn.ConnectionString = settings.ConnectionString;
					DbDataAdapter adapter = factory.CreateDataAdapter();
					adapter.SelectCommand = conn.CreateCommand();
					adapter.SelectCommand.CommandText = sql;
					for (int i = 0; i < values.Length; i++)
					{
						DbParameter param = adapter.SelectCommand.CreateParameter();
						param.ParameterName = "@p" + i;
						param.Value = values[i];
						adapter.SelectCommand.Parameters.Add(param);
					}
					DataSet data = new DataSet();
					// Fill opens and closes the connection itself and gives one table per select
					// of a batch, in order.
					adapter.Fill(data);
					ds = data;
				}
				rslt.Ret = true;
			}
			catch (Exception e)
			{
				rslt.Message = e.Message;
			}
			return rslt;
		}
	}
}
