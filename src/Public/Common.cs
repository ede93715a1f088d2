using System;

namespace AIMS.Public.Common
{
	/// <summary>
	/// 操作结果：Ret 为真表示成功，否则 Message 为错误信息
	/// </summary>
	public class Result
	{
		public bool Ret;
		public string Message;
	}

	public class Utils
	{
		/// <summary>
		/// 在查询的 where 子句后追加条件 field op 'value'
		/// </summary>
		public static string SQLMake(string sql, string field, string op, string value)
		{
			string condition = field + " " + op + " '" + value.Replace("'", "''") + "'";
			// Only a where at the level where the text ends counts, not one inside a closed subquery.
			int depth = 0;
			for (int i = sql.Length - 1; i >= 0 && depth >= 0; i--)
			{
				if (sql[i] == ')')
				{
					depth++;
				}
				else if (sql[i] == '(')
				{
					depth--;
				}
				else if (depth == 0 && string.Compare(sql, i, " where ", 0, 7, StringComparison.OrdinalIgnoreCase) == 0)
				{
					return sql + " and " + condition;
				}
			}
			return sql + " where " + condition;
		}

		/// <summary>
		/// 文本表示的数值，不是数值时为缺省值
		/// </summary>
		public static double StrToFloatDef(string text, double def)
		{
			double value;
			return double.TryParse(text, out value) ? value : def;
		}
	}
}
