#region Imports

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using System.Text;

using PxLibrary.Interface;
using PxLibrary.Models;
using PxLibrary.Resource;

#endregion


namespace PxLibrary.Providers
{
    /// <summary>
    /// ODBC provider. Each call builds its own connection from OdbcConnectionString, using the
    /// settings of the Smart that created this provider.
    /// </summary>
    [Serializable()]
    internal class Odbc : Connection
    {
        //Criação do Objeto de Connection
        private OdbcConnection odbcConnection;

        //Valores de conexão do Smart que criou o provider
        private DataConn dataConn;

        /// <summary>
        /// Provider com os valores de conexão recebidos do Smart
        /// </summary>
        /// <param name="dataConn">Valores de conexão</param>
        public Odbc(DataConn dataConn)
        {
            this.dataConn = dataConn;
        }

        /// <summary>
        /// Adaptação do comando para a import 
        /// </summary>
        /// <returns>Object DataAdapter()</returns>
        public object Adapter()
        {
            return new OdbcDataAdapter();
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
            return new OdbcCommand(command, (OdbcConnection)Connection);
        }

        /// <summary>
        /// Conexão com o banco
        /// </summary>
        /// <param name="conn">Assinatura da conexão a ser conectada</param>
        /// <returns>Connection Object</returns>
        public object DbConnection(ConnectionString conn)
        {
            return new OdbcConnection(conn.ConnectionString());
        }

        /// <summary>
        /// Execução de comando ExecuteNonQuery
        /// </summary>
        /// <param name="query">Script na forma de string</param>
        /// <returns>Object</returns>
        public object ExecuteNonQuery(string query)
        {
            object ret = null;

            OdbcConnectionString stringconnection = new OdbcConnectionString(dataConn);
            using (var connection = (OdbcConnection)DbConnection(stringconnection))
            {
                using (OdbcCommand command = (OdbcCommand)Command(query, connection))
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

            OdbcConnectionString stringconnection = new OdbcConnectionString(dataConn);
            // O leitor devolvido fica com a conexão, que se fecha quando ele é fechado
            var connection = (OdbcConnection)DbConnection(stringconnection);
            try
            {
                using (OdbcCommand command = (OdbcCommand)Command(query, connection))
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
            OdbcConnectionString stringconnection = new OdbcConnectionString(dataConn);

            // The connection is left open in the field. The caller must finish with the reader and
            // then call Disconnect. Calling this again first replaces the reference.
            this.odbcConnection = (OdbcConnection)this.DbConnection(stringconnection);

            this.odbcConnection.Open();

            return ((OdbcCommand)Command(query, odbcConnection)).ExecuteReader();
        }


        /// <summary>
        /// Execução de Imagens
        /// </summary>
        /// <param name="query"></param>
        /// <param name="parametros"></param>
        /// <returns></returns>
        public object ExecuteUpdImage(string query, Dictionary<string, byte[]> parametros)
        {
            // Each dictionary key becomes a parameter name. ODBC binds parameters by position, so
            // the dictionary's enumeration order must match the ? markers in the query.
            object ret = null;

            OdbcConnectionString stringconnection = new OdbcConnectionString(dataConn);
            // O leitor devolvido fica com a conexão, que se fecha quando ele é fechado
            var connection = (OdbcConnection)DbConnection(stringconnection);
            try
            {
                using (OdbcCommand command = (OdbcCommand)Command(query, connection))
                {
                    //Abre conexão
                    connection.Open();

                    //Cria os Parametros
                    foreach (KeyValuePair<string, byte[]> i in parametros)
                        command.Parameters.Add(new OdbcParameter(i.Key, i.Value));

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
        /// <param name="parametros">parametro da classe DtoUpdate</param>
        /// <returns>Object</returns>
        public object ExecuteUpdate(DtoUpdate parametros)
        {
            OdbcDataReader ret = null;

            OdbcConnectionString stringconnection = new OdbcConnectionString(dataConn);

            using (var connection = (OdbcConnection)DbConnection(stringconnection))
            {
                using (OdbcCommand command = (OdbcCommand)Command(parametros.query, connection))
                {
                    //Abre conexão
                    connection.Open();

                    //Parametros dos campos da tabela que esta desbloqueando 
                    //Utilizado no trigger para para gravar o registro
                    foreach (Parametro item in parametros.parametros.OrderBy(x => x.ordem))
                    {
                        // ODBC binds by position, so ordering by ordem must match the ? markers in
                        // the query, with field values first and keys after. Values are parsed
                        // with the current culture, and an unknown tipo adds nothing.
                        switch (item.tipo)
                        {
                            case "string":
                                command.Parameters.Add(new OdbcParameter(item.coluna, item.valor));
                                break;

                            case "int":
                                command.Parameters.Add(new OdbcParameter(item.coluna, int.Parse(item.valor)));
                                break;

                            case "float":
                                command.Parameters.Add(new OdbcParameter(item.coluna, float.Parse(item.valor)));
                                break;

                            case "datetime":
                                command.Parameters.Add(new OdbcParameter(item.coluna, DateTime.Parse(item.valor)));
                                break;

                            case "bool":
                                command.Parameters.Add(new OdbcParameter(item.coluna, bool.Parse(item.valor)));
                                break;

                            case "binary":
                                // With an empty path, the UTF-8 bytes of valor are sent. A null
                                // path throws.
                                if (item.path.Length == 0)
                                    command.Parameters.Add(new OdbcParameter(item.coluna, Encoding.UTF8.GetBytes(item.valor)));
                                else
                                {
                                    command.Parameters.Add(new OdbcParameter(item.coluna, UtilConn.Data.ReadFile(item.path)));
                                }

                                break;
                        }
                    }

                    //Chaves da Tabela que esta desbloqueando
                    foreach (Chave item in parametros.chave.OrderBy(x => x.ordem))
                    {
                        // There is no "binary" case for keys, so a binary key adds no parameter
                        // and the positions after it shift.
                        switch (item.tipo)
                        {
                            case "string":
                                command.Parameters.Add(new OdbcParameter(item.coluna, item.valor));
                                break;

                            case "int":
                                command.Parameters.Add(new OdbcParameter(item.coluna, int.Parse(item.valor)));
                                break;

                            case "float":
                                command.Parameters.Add(new OdbcParameter(item.coluna, float.Parse(item.valor)));
                                break;

                            case "datetime":
                                command.Parameters.Add(new OdbcParameter(item.coluna, DateTime.Parse(item.valor)));
                                break;

                            case "bool":
                                command.Parameters.Add(new OdbcParameter(item.coluna, bool.Parse(item.valor)));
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

            OdbcDataAdapter odbcDataAdapter = (OdbcDataAdapter)Adapter();

            OdbcConnectionString stringconnection = new OdbcConnectionString(dataConn);

            using (var connection = (OdbcConnection)DbConnection(stringconnection))
            {
                using (OdbcCommand odbcCommand = (OdbcCommand)Command(query, connection))
                {
                    odbcDataAdapter.SelectCommand = odbcCommand;
                    // The connection is opened explicitly before Fill, and the using block closes
                    // it afterwards.
                    connection.Open();
                    odbcDataAdapter.Fill(ds);
                }
            }
            return ds;
        }

        /// <summary>
        /// Encerram as conexões com a Odbc
        /// </summary>
        public void Disconnect()
        {
            // Unlike MsSql, there is no catch here. Calling this before any query, while the field
            // is null, throws NullReferenceException.
            odbcConnection.Close();
        }
    }
}
