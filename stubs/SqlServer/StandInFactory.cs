// Stand-in for SQL Server (not the real server): an ADO.NET provider whose commands
// rewrite the program's T-SQL (TSql.Rewrite) and run it on one SQLite file.
using System.Data.Common;

namespace SqlServer.StandIn
{
    /// <summary>
    /// CreateParameter is not overridden, so it gives null here, unlike SqlClientFactory, which
    /// gives a SqlParameter.
    /// </summary>
    public sealed class StandInFactory : DbProviderFactory
    {
        public static readonly StandInFactory Instance = new StandInFactory();

        public override DbConnection CreateConnection()
        {
            return new StandInConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new StandInCommand();
        }

        public override DbDataAdapter CreateDataAdapter()
        {
            return new StandInDataAdapter();
        }
    }

    public sealed class StandInDataAdapter : DbDataAdapter
    {
    }
}
