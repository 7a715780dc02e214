// Stand-in for System.Data.OracleClient: the connection opens the SQLite file that the
// connection string's Data Source names; its other keys are accepted and left unused.

#region Imports

using System.Data.Common;
using Microsoft.Data.Sqlite;

#endregion

namespace System.Data.OracleClient
{
    /// <summary>
    /// Conexão "Oracle" sobre um arquivo SQLite
    /// </summary>
    public class OracleConnection : SqliteConnection
    {
        /// <summary>
        /// Cria a conexão a partir de uma connection string do Oracle
        /// </summary>
        /// <param name="connectionString">Data Source=arquivo;User ID=...;Password=...</param>
        public OracleConnection(string connectionString)
            : base("Data Source=" + new DbConnectionStringBuilder { ConnectionString = connectionString }["Data Source"])
        {
        }
    }
}
