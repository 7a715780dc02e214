// Stand-in for System.Data.OracleClient: a command run by SQLite.

#region Imports

using Microsoft.Data.Sqlite;

#endregion

namespace System.Data.OracleClient
{
    /// <summary>
    /// Comando "Oracle" executado pelo SQLite
    /// </summary>
    public class OracleCommand : SqliteCommand
    {
        /// <summary>
        /// Cria o comando na conexão informada
        /// </summary>
        public OracleCommand(string commandText, OracleConnection connection)
            : base(commandText, connection)
        {
        }

        /// <summary>
        /// Executa o comando e retorna o leitor
        /// </summary>
        public new OracleDataReader ExecuteReader()
        {
            return new OracleDataReader(base.ExecuteReader());
        }
    }
}
