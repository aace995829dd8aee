// Stand-in for SQL Server: the command, which runs the rewritten T-SQL on SQLite.
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace SqlServer.StandIn
{
    public sealed class StandInCommand : DbCommand
    {
        private readonly SqliteCommand _inner = new SqliteCommand();
        private StandInConnection _connection;

        public override string CommandText { get; set; }
        /// <summary>
        /// Stored but not passed to the SQLite command, unlike SqlCommand, which enforces it.
        /// </summary>
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
            set
            {
                _connection = (StandInConnection)value;
                _inner.Connection = _connection == null ? null : _connection.Inner;
            }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return _inner.Parameters; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return _inner.Transaction; }
            set { _inner.Transaction = (SqliteTransaction)value; }
        }

        private SqliteCommand Prepared()
        {
            _inner.CommandText = TSql.Rewrite(CommandText);
            return _inner;
        }

        /// <summary>
        /// Does nothing here, while SqlCommand.Cancel tries to stop the running command.
        /// </summary>
        public override void Cancel()
        {
        }

        public override int ExecuteNonQuery()
        {
            return Prepared().ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            return Prepared().ExecuteScalar();
        }

        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            return _inner.CreateParameter();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return Prepared().ExecuteReader(behavior);
        }
    }
}
