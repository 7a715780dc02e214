// Stand-in for System.Data.OracleClient: a parameter bound by SQLite, referred to as :name.

#region Imports

using Microsoft.Data.Sqlite;

#endregion

namespace System.Data.OracleClient
{
    /// <summary>
    /// Parametro "Oracle", ligado pelo nome
    /// </summary>
    public class OracleParameter : SqliteParameter
    {
        /// <summary>
        /// Cria o parametro com nome e valor
        /// </summary>
        public OracleParameter(string name, object value)
            : base(name, value)
        {
        }
    }
}
