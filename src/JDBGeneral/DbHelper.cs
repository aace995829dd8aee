/*
 * Runs SQL text against one configured database through ADO.NET. The connection string and
 * provider factory are read once, when the class is first used, and every public call opens its
 * own connection through Open, runs its command or batch, and disposes the connection before
 * returning. ExecuteSqlTran groups a list of statements in one transaction and ExecuteSqlTranVal
 * turns its failure into a message. Query and QueryArr return disconnected results, and
 * SqlBulkCopyInsert builds one insert per row and runs each through ExecuteSql.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Data.Common;
using Newtonsoft.Json.Linq;

namespace JDBGeneral
{
    /// <summary>
    /// 数据库访问(ADO.NET, 提供程序由 Web.config 连接串的 providerName 指定)
    /// </summary>
    public static class DbHelper
    {
        /// <summary>
        /// Each is read once at type initialization from appSettings; a missing key leaves the
        /// field null.
        /// </summary>
        public static string _FN = Setting("db_FN");
        public static string _DM = Setting("db_DM");
        public static string _PH = Setting("db_PH");
        public static string _HIS = Setting("db_HIS");

        /// <summary>
        /// If there is no ConnectionString entry, both fields stay null and the first Open call
        /// fails; Connection() is looked up again for each field.
        /// </summary>
        public static string ConnectionString = Connection() == null ? null : Connection().ConnectionString;
        public static DbProviderFactory Factory = Connection() == null ? null : DbProviderFactories.GetFactory(Connection().ProviderName);

        private static ConnectionStringSettings Connection()
        {
            return ConfigurationManager.ConnectionStrings["ConnectionString"];
        }

        private static string Setting(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        /// <summary>
        /// Returns an already open connection; the caller owns it and must dispose it, which every
        /// caller here does with using.
        /// </summary>
        private static DbConnection Open()
        {
            DbConnection conn = Factory.CreateConnection();
            conn.ConnectionString = ConnectionString;
            conn.Open();
            return conn;
        }

        private static DbCommand Command(DbConnection conn, string sql)
        {
            DbCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            return cmd;
        }

        public static int ExecuteSql(string sql)
        {
            using (DbConnection conn = Open())
            {
                return Command(conn, sql).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 事务执行多条语句
        /// </summary>
        public static int ExecuteSqlTran(ArrayList sqlList)
        {
            int n = 0;
            using (DbConnection conn = Open())
            using (DbTransaction tran = conn.BeginTransaction())
            {
                foreach (object sql in sqlList)
                {
                    // Null or blank entries are skipped without running anything.
                    if (sql == null || sql.ToString().Trim().Length == 0)
                    {
                        continue;
                    }
                    DbCommand cmd = Command(conn, sql.ToString());
                    cmd.Transaction = tran;
                    n += cmd.ExecuteNonQuery();
                }
                // Commit comes only after every statement has run; if one throws, the using block
                // disposes the uncommitted transaction, which rolls the earlier statements back.
                tran.Commit();
            }
            // n is the sum of the affected-row counts, e.g. statements touching 2, 0 and 1 rows
            // return 3.
            return n;
        }

        /// <summary>
        /// 事务执行, 失败时返回 false 并给出错误信息
        /// </summary>
        public static bool ExecuteSqlTranVal(ArrayList sqlList, ref string msg)
        {
            try
            {
                ExecuteSqlTran(sqlList);
                return true;
            }
            catch (Exception e)
            {
                // msg is left unchanged on success.
                msg = e.Message;
                return false;
            }
        }

        public static object GetSingle(string sql)
        {
            using (DbConnection conn = Open())
            {
                object o = Command(conn, sql).ExecuteScalar();
                // ExecuteScalar gives null when there are no rows and DBNull when the first cell
                // is null; both come back as null.
                return o == DBNull.Value ? null : o;
            }
        }

        public static DataSet Query(string sql)
        {
            using (DbConnection conn = Open())
            {
                DbDataAdapter da = Factory.CreateDataAdapter();
                da.SelectCommand = Command(conn, sql);
                DataSet ds = new DataSet();
                // Fill uses the already open connection, and the filled DataSet stays usable after
                // the connection is disposed.
                da.Fill(ds);
                return ds;
            }
        }

        /// <summary>
        /// 查询结果转为 JSON 数组, 每行一个对象(空值为 null)
        /// </summary>
        public static JArray QueryArr(string sql)
        {
            return JArray.FromObject(Query(sql).Tables[0]);
        }

        /// <summary>
        /// 批量写入: 按列名插入 DataTable 的每一行; 主键重复的行被拒绝(其余照常写入), 并报出第一个错误
        /// </summary>
        public static void SqlBulkCopyInsert(string dbName, string tableName, DataTable dt)
        {
            Exception refused = null;
            foreach (DataRow row in dt.Rows)
            {
                string cols = "", vals = "";
                foreach (DataColumn c in dt.Columns)
                {
                    cols += (cols.Length > 0 ? "," : "") + c.ColumnName;
                    // Columns are listed in DataTable column order, e.g. columns a and b give
                    // insert into db.dbo.t(a,b) values(...).
                    vals += (vals.Length > 0 ? "," : "") + SqlValue.Literal(row[c]);
                }
                // Each row runs as its own statement on its own connection with no transaction, so
                // rows written before a failure stay written.
                try
                {
                    ExecuteSql("insert into " + dbName + ".dbo." + tableName + "(" + cols + ") values(" + vals + ")");
                }
                catch (DbException e)
                {
                    // Only the first DbException is kept; later ones are dropped, and other
                    // exception types stop the loop at once.
                    refused = refused ?? e;
                }
            }
            // An empty DataTable runs nothing and throws nothing.
            if (refused != null)
            {
                throw refused;
            }
        }
    }
}
