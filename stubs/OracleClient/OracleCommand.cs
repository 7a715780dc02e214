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

        //Leitor aberto com CommandBehavior.CloseConnection, dono da sua conexão
        private OracleDataReader leitorDaConexao;

        /// <summary>
        /// Executa o comando e retorna o leitor
        /// </summary>
        public new OracleDataReader ExecuteReader()
        {
            return ExecuteReader(CommandBehavior.Default);
        }

        /// <summary>
        /// Executa o comando e retorna o leitor com o comportamento pedido
        /// </summary>
        public new OracleDataReader ExecuteReader(CommandBehavior behavior)
        {
            OracleDataReader leitor = new OracleDataReader(base.ExecuteReader(behavior));
            if (behavior.HasFlag(CommandBehavior.CloseConnection))
                leitorDaConexao = leitor;
            return leitor;
        }

        /// <summary>
        /// Como no OracleClient, o descarte do comando não fecha o leitor que é dono da conexão; o do
        /// SQLite o fecharia. Ao ser fechado, esse leitor fecha a conexão, que descarta o comando.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (leitorDaConexao == null || leitorDaConexao.IsClosed)
                base.Dispose(disposing);
        }
    }
}
