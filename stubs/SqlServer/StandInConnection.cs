// Stand-in for SQL Server: the connection, a SQLite file named by "Data Source"
// (a relative path is taken from the application's folder).
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace SqlServer.StandIn
{
    public sealed class StandInConnection : DbConnection
    {
        internal readonly SqliteConnection Inner = new SqliteConnection();
        private string _connectionString;

        public override string ConnectionString
        {
            get { return _connectionString; }
            set
            {
                _connectionString = value;
                DbConnectionStringBuilder b = new DbConnectionStringBuilder { ConnectionString = value };
                string file = (string)b["Data Source"];
                if (!Path.IsPathRooted(file))
                {
                    b["Data Source"] = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);
                }
                Inner.ConnectionString = b.ConnectionString;
            }
        }

        public override string Database { get { return Inner.Database; } }
        public override string DataSource { get { return Inner.DataSource; } }
        public override string ServerVersion { get { return Inner.ServerVersion; } }
        public override ConnectionState State { get { return Inner.State; } }

        /// <summary>
        /// Empty here, whereas SqlConnection.ChangeDatabase switches the open connection to another
        /// database.
        /// </summary>
        public override void ChangeDatabase(string databaseName)
        {
        }

        public override void Close()
        {
            Inner.Close();
        }

        public override void Open()
        {
            Inner.Open();
            using (SqliteCommand c = Inner.CreateCommand())
            {
                c.CommandText = "pragma busy_timeout=10000";
                c.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The isolation level is ignored, whereas SqlConnection opens the transaction at the level
        /// asked for.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return Inner.BeginTransaction();
        }

        protected override DbCommand CreateDbCommand()
        {
            return new StandInCommand { Connection = this };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
