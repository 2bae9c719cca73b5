// Stand-in for SQL Server CE (System.Data.SqlServerCe), whose engine is native Windows code that
// cannot run here. It holds only the members that PocketDB calls. An .sdf file here is a SQLite
// database file, and the real work is handed on to Microsoft.Data.Sqlite: the T-SQL that the
// program writes and SQL CE's INFORMATION_SCHEMA views are translated for it, and values come back
// typed as SQL CE's provider types them.
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	public class SqlCeException : DbException
	{
		public SqlCeException(string sMessage, Exception inner) : base(sMessage, inner)
		{
		}
	}

	public class SqlCeConnection
	{
		private readonly string sConnectionString;
		internal SqliteConnection Connection;

		public SqlCeConnection()
		{
		}

		public SqlCeConnection(string sConnectionString)
		{
			this.sConnectionString = sConnectionString;
		}

		/// <summary>
		/// Opens an existing file only, as SQL CE creates none on Open. Backslashes stand for the
		/// folder separator.
		/// </summary>
		public void Open()
		{
			SqliteConnectionStringBuilder csb = new SqliteConnectionStringBuilder(sConnectionString);
			csb.DataSource = csb.DataSource.Replace('\\', Path.DirectorySeparatorChar);
			if(!File.Exists(csb.DataSource))
				throw new SqlCeException("The database file cannot be found. Check the path to the database. [ Data Source = " + csb.DataSource + " ]", null);
			Connection = new SqliteConnection(csb.ToString());
			Connection.Open();
		}

		public void Close()
		{
			if(Connection != null)
				Connection.Dispose();
			Connection = null;
		}
	}

	public class SqlCeCommand
	{
		// SQL CE's catalog views, answered from SQLite's own catalog. DATA_TYPE is the declared
		// type without its size, in lower case.
		private static readonly Dictionary<string, string> dicViews = new Dictionary<string, string>
		{
			{ "COLUMNS", "SELECT m.name AS TABLE_NAME, p.name AS COLUMN_NAME, lower(trim(CASE WHEN instr(p.type, '(') > 0 THEN substr(p.type, 1, instr(p.type, '(') - 1) ELSE p.type END)) AS DATA_TYPE, p.cid + 1 AS ORDINAL_POSITION FROM sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type = 'table' AND substr(m.name, 1, 7) <> 'sqlite_'" },
			{ "INDEXES", "SELECT m.name AS TABLE_NAME, p.name AS COLUMN_NAME, 1 AS PRIMARY_KEY FROM sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type = 'table' AND p.pk > 0 UNION ALL SELECT m.name, i.name, 0 FROM sqlite_master m JOIN pragma_index_list(m.name) l JOIN pragma_index_info(l.name) i WHERE m.type = 'table' AND l.origin <> 'pk'" }
		};
		private readonly string sCommandText;
		private readonly SqlCeConnection cn;

		public SqlCeCommand()
		{
		}

		public SqlCeCommand(string sCommandText, SqlCeConnection cn)
		{
			this.sCommandText = sCommandText;
			this.cn = cn;
		}

		public int ExecuteNonQuery()
		{
			try
			{
				using(SqliteCommand cmd = CreateCommand())
					return cmd.ExecuteNonQuery();
			}
			catch(SqliteException ex)
			{
				throw new SqlCeException(ex.Message, ex);
			}
		}

		/// <summary>
		/// T-SQL's INSERT without INTO gets it, and each INFORMATION_SCHEMA view becomes a subquery.
		/// </summary>
		internal SqliteCommand CreateCommand()
		{
			string sSQL = Regex.Replace(sCommandText, @"^\s*INSERT\s+(?!INTO\b)", "INSERT INTO ", RegexOptions.IgnoreCase);
			sSQL = Regex.Replace(sSQL, @"\bINFORMATION_SCHEMA\.(COLUMNS|INDEXES)\b", m => "(" + dicViews[m.Groups[1].Value.ToUpperInvariant()] + ")", RegexOptions.IgnoreCase);
			SqliteCommand cmd = cn.Connection.CreateCommand();
			cmd.CommandText = sSQL;
			return cmd;
		}
	}

	public class SqlCeDataAdapter
	{
		private readonly SqlCeCommand cmd;

		public SqlCeDataAdapter()
		{
		}

		public SqlCeDataAdapter(string sSelectCommand, SqlCeConnection cn)
		{
			cmd = new SqlCeCommand(sSelectCommand, cn);
		}

		public int Fill(DataSet ds, string sSrcTable)
		{
			return Fill(ds, 0, 0, sSrcTable);
		}

		/// <summary>
		/// Adds the rows from startRecord on, at most maxRecords of them (0: all), to the table
		/// sSrcTable, which gets the query's columns even when no row comes back.
		/// </summary>
		public int Fill(DataSet ds, int startRecord, int maxRecords, string sSrcTable)
		{
			try
			{
				using(SqliteCommand cmdSqlite = cmd.CreateCommand())
				using(SqliteDataReader dr = cmdSqlite.ExecuteReader())
				{
					DataTable dt = ds.Tables.Contains(sSrcTable) ? ds.Tables[sSrcTable] : ds.Tables.Add(sSrcTable);
					Type[] aTypes = new Type[dr.FieldCount];
					for(int i = 0; i < dr.FieldCount; i++)
					{
						aTypes[i] = ProviderType(dr.GetDataTypeName(i));
						if(!dt.Columns.Contains(dr.GetName(i)))
							dt.Columns.Add(dr.GetName(i), aTypes[i]);
					}
					int nRead = 0, nAdded = 0;
					while((maxRecords == 0 || nAdded < maxRecords) && dr.Read())
					{
						if(nRead++ < startRecord)
							continue;
						DataRow row = dt.NewRow();
						for(int i = 0; i < dr.FieldCount; i++)
							row[dr.GetName(i)] = dr.IsDBNull(i) ? DBNull.Value : ProviderValue(dr.GetValue(i), aTypes[i]);
						dt.Rows.Add(row);
						nAdded++;
					}
					return nAdded;
				}
			}
			catch(SqliteException ex)
			{
				throw new SqlCeException(ex.Message, ex);
			}
		}

		private static Type ProviderType(string sDeclaredType)
		{
			switch(sDeclaredType.ToLowerInvariant())
			{
				case "bit": return typeof(bool);
				case "datetime": return typeof(DateTime);
				case "int": case "integer": return typeof(int);
				case "smallint": return typeof(short);
				case "bigint": return typeof(long);
				case "float": return typeof(double);
				case "real": return typeof(float);
				case "numeric": case "money": return typeof(decimal);
				default: return typeof(string);
			}
		}

		private static object ProviderValue(object oValue, Type type)
		{
			if(type == typeof(DateTime))
				return DateTime.Parse(Convert.ToString(oValue, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
			if(type == typeof(string))
				return Convert.ToString(oValue, CultureInfo.InvariantCulture);
			return Convert.ChangeType(oValue, type, CultureInfo.InvariantCulture);
		}
	}
}
