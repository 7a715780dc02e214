#region Imports

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

using PxLibrary.Interface;
using PxLibrary.Models;
using PxLibrary.Resource;

#endregion

namespace PxLibrary.Providers
{
    /// <summary>
    /// SQL Server provider. Each call builds its own connection from MsSqlConnectionString, with
    /// the settings of the Smart that created this provider.
    /// </summary>
    [Serializable()]
    internal class MsSql : Connection
    {
        //Criação do Objeto de Connection
        private SqlConnection sqlConnection;

        //Valores de conexão do Smart que criou o provider
        private DataConn dataConn;

        /// <summary>
        /// Provider com os valores de conexão recebidos do Smart
        /// </summary>
        /// <param name="dataConn">Valores de conexão</param>
        public MsSql(DataConn dataConn)
        {
            this.dataConn = dataConn;
        }

        /// <summary>
        /// Adaptação do comando para a import 
        /// </summary>
        /// <returns>Object DataAdapter()</returns>
        public object Adapter()
        {
            return new SqlDataAdapter();
        }

        /// <summary>
        /// Armazena o Comando de Script em um Command()
        /// </summary>
        /// <param name="command">Comando de Script</param>
        /// <param name="Connection">Conexão com a base</param>
        /// <returns>Object Command()</returns>
        public object Command(string command, object Connection)
        {
            // The cast throws InvalidCastException if the connection passed comes from another
            // provider.
            return new SqlCommand(command, (SqlConnection)Connection);
        }

        /// <summary>
        /// Conexão com o banco
        /// </summary>
        /// <param name="conn">Assinatura da conexão a ser conectada</param>
        /// <returns>Connection Object</returns>
        public object DbConnection(ConnectionString conn)
        {
            return new SqlConnection(conn.ConnectionString());
        }

        /// <summary>
        /// Execução de comando ExecuteNonQuery
        /// </summary>
        /// <param name="query">Script na forma de string</param>
        /// <returns>Object</returns>
        public object ExecuteNonQuery(string query)
        {
            object ret = null;

            MsSqlConnectionString stringconnection = new MsSqlConnectionString(dataConn);
            using (var connection = (SqlConnection)DbConnection(stringconnection))
            {
                using (SqlCommand command = (SqlCommand)Command(query, connection))
                {
                    connection.Open();
                    ret = command.ExecuteNonQuery();
                }
            }
            return ret;
        }

        /// <summary>
        /// Executa a transação e elava a BBDD
        /// </summary>
        /// <param name="query">List passada como string</param>
        /// <returns>Object å ser convertido</returns>
        public object Execute(string query)
        {
            object ret = null;

            MsSqlConnectionString stringconnection = new MsSqlConnectionString(dataConn);
            // O leitor devolvido fica com a conexão, que se fecha quando ele é fechado
            var connection = (SqlConnection)DbConnection(stringconnection);
            try
            {
                using (SqlCommand command = (SqlCommand)Command(query, connection))
                {
                    //Abre conexão
                    connection.Open();

                    //Retorna os dados em ExecuteReader
                    ret = command.ExecuteReader(CommandBehavior.CloseConnection);
                }
            }
            catch
            {
                connection.Dispose();
                throw;
            }
            return ret;
        }

        /// <summary>
        /// Executa a transação e elava a BBDD mantendo a comunicação
        /// </summary>
        /// <param name="query">List passada como string</param>
        /// <returns>Object å ser convertido</returns>
        public object ExecuteOpenConnection(string query)
        {
            MsSqlConnectionString stringconnection = new MsSqlConnectionString(dataConn);
            // The connection stays open in the field after this returns. The caller must read the
            // reader and then call Disconnect, as Smart.getArrayList does. A second call before
            // Disconnect replaces the reference held in the field.
            sqlConnection = (SqlConnection)this.DbConnection(stringconnection);

            sqlConnection.Open();

            return ((SqlCommand)Command(query, sqlConnection)).ExecuteReader();
        }

        /// <summary>
        /// Execução de Imagens
        /// </summary>
        /// <param name="query"></param>
        /// <param name="parametros"></param>
        /// <returns></returns>
        public object ExecuteUpdImage(string query, Dictionary<string, byte[]> parametros)
        {
            // Each dictionary key becomes a parameter name and its bytes become the value. A null
            // dictionary throws when it is enumerated.
            object ret = null;

            MsSqlConnectionString stringconnection = new MsSqlConnectionString(dataConn);
            // O leitor devolvido fica com a conexão, que se fecha quando ele é fechado
            var connection = (SqlConnection)DbConnection(stringconnection);
            try
            {
                using (SqlCommand command = (SqlCommand)Command(query, connection))
                {
                    //Abre conexão
                    connection.Open();

                    //Cria os Parametros
                    foreach (KeyValuePair<string, byte[]> i in parametros)
                        command.Parameters.Add(new SqlParameter(i.Key, i.Value));

                    //Executa
                    ret = command.ExecuteReader(CommandBehavior.CloseConnection);
                }
            }
            catch
            {
                connection.Dispose();
                throw;
            }
            return ret;
        }

        /// <summary>
        /// Execução de script de Update
        /// </summary>
        /// <param name="parametros">parametro da Classe DtoUpdate</param>
        /// <returns>Object</returns>
        public object ExecuteUpdate(DtoUpdate parametros)
        {
            SqlDataReader ret = null;

            MsSqlConnectionString stringconnection = new MsSqlConnectionString(dataConn);

            using (var connection = (SqlConnection)DbConnection(stringconnection))
            {
                using (SqlCommand command = (SqlCommand)Command(parametros.query, connection))
                {
                    //Abre conexão
                    connection.Open();

                    //Parametros dos campos da tabela que esta desbloqueando 
                    //Utilizado no trigger para para gravar o registro
                    foreach (Parametro item in parametros.parametros.OrderBy(x => x.ordem))
                    {
                        // Field values arrive as text and are parsed with the current culture. A
                        // parse failure throws FormatException before anything runs. A tipo not
                        // listed here adds no parameter at all.
                        switch (item.tipo)
                        {
                            case "string":
                                command.Parameters.Add(new SqlParameter(item.coluna, item.valor));
                                break;

                            case "int":
                                command.Parameters.Add(new SqlParameter(item.coluna, int.Parse(item.valor)));
                                break;

                            case "float":
                                command.Parameters.Add(new SqlParameter(item.coluna, float.Parse(item.valor)));
                                break;

                            case "datetime":
                                command.Parameters.Add(new SqlParameter(item.coluna, DateTime.Parse(item.valor)));
                                break;

                            case "bool":
                                command.Parameters.Add(new SqlParameter(item.coluna, bool.Parse(item.valor)));
                                break;

                            case "binary":
                                // With an empty path, the UTF-8 bytes of valor are sent. A null
                                // path throws NullReferenceException.
                                if (item.path.Length == 0)
                                    command.Parameters.Add(new SqlParameter(item.coluna, Encoding.UTF8.GetBytes(item.valor)));
                                else
                                {
                                    // With a path, the whole file at that path is sent as the
                                    // parameter bytes.
                                    command.Parameters.Add(new SqlParameter(item.coluna, UtilConn.Data.ReadFile(item.path)));
                                }

                                break;
                        }
                    }

                    //Chaves da Tabela que esta desbloqueando
                    foreach (Chave item in parametros.chave.OrderBy(x => x.ordem))
                    {
                        // Keys are always added after all field parameters, each set in its ordem
                        // order. There is no "binary" case here, so a binary key adds nothing.
                        switch (item.tipo)
                        {
                            case "string":
                                command.Parameters.Add(new SqlParameter(item.coluna, item.valor));
                                break;

                            case "int":
                                command.Parameters.Add(new SqlParameter(item.coluna, int.Parse(item.valor)));
                                break;

                            case "float":
                                command.Parameters.Add(new SqlParameter(item.coluna, float.Parse(item.valor)));
                                break;

                            case "datetime":
                                command.Parameters.Add(new SqlParameter(item.coluna, DateTime.Parse(item.valor)));
                                break;

                            case "bool":
                                command.Parameters.Add(new SqlParameter(item.coluna, bool.Parse(item.valor)));
                                break;
                        }
                    }

                    //Executa
                    ret = command.ExecuteReader();
                }
            }
            // The value returned is the reader's RecordsAffected. It is 0 only when ret is still
            // null.
            return ret == null ? 0 : ret.RecordsAffected;
        }

        /// <summary>
        /// Aplica os comandos de DataSet
        /// </summary>
        /// <param name="query">List Transformada em string</param>
        /// <returns>DataSet</returns>
        public DataSet Data(string query)
        {
            DataSet ds = new DataSet();
            
            // A new adapter is created for each call, so no adapter state carries over between
            // queries.
            SqlDataAdapter sqlDataAdapter = (SqlDataAdapter)this.Adapter();

            MsSqlConnectionString stringconnection = new MsSqlConnectionString(dataConn);

            using (var connection = (SqlConnection)this.DbConnection(stringconnection))
            {
                using (SqlCommand sqlCommand = (SqlCommand)this.Command(query, connection))
                {
                    sqlDataAdapter.SelectCommand = sqlCommand;
                    // The connection is opened before Fill, and the using block closes it again
                    // afterwards.
                    connection.Open();
                    sqlDataAdapter.Fill(ds); 
                }
            }
            return ds;
        }

        /// <summary>
        /// Encerram as conexões com a Meu SQL
        /// </summary>
        public void Disconnect()
        {
            try
            {
                // Exceptions are swallowed, so calling this before any query, while the field is
                // still null, returns quietly.
                sqlConnection.Close();
            }
            catch (Exception)
            {}
        }
    }
}
