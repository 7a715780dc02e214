#region Imports

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Linq;
using System.Text;

using PxLibrary.Interface;
using PxLibrary.Models;
using PxLibrary.Resource;

#endregion

namespace PxLibrary.Providers
{
    /// <summary>
    /// Provider Oracle. Cada chamada monta a sua conexão pela OraConnectionString, com as
    /// configurações do Smart que criou o provider. O SQL se refere aos parametros como :coluna.
    /// </summary>
    [Serializable()]
    internal class Oracle : Connection
    {
        //Criação do Objeto de Connection
        private OracleConnection oracleConnection;

        //Valores de conexão do Smart que criou o provider
        private DataConn dataConn;

        /// <summary>
        /// Provider com os valores de conexão recebidos do Smart
        /// </summary>
        /// <param name="dataConn">Valores de conexão</param>
        public Oracle(DataConn dataConn)
        {
            this.dataConn = dataConn;
        }

        /// <summary>
        /// Adaptação do comando para a import 
        /// </summary>
        /// <returns>Object DataAdapter()</returns>
        public object Adapter()
        {
            return new OracleDataAdapter();
        }

        /// <summary>
        /// Armazena o Comando de Script em um Command()
        /// </summary>
        /// <param name="command">Comando de Script</param>
        /// <param name="Connection">Conexão com a base</param>
        /// <returns>Object Command()</returns>
        public object Command(string command, object Connection)
        {
            return new OracleCommand(command, (OracleConnection)Connection);
        }

        /// <summary>
        /// Conexão com o banco
        /// </summary>
        /// <param name="conn">Assinatura da conexão a ser conectada</param>
        /// <returns>Connection Object</returns>
        public object DbConnection(ConnectionString conn)
        {
            return new OracleConnection(conn.ConnectionString());
        }

        /// <summary>
        /// Execução de comando ExecuteNonQuery
        /// </summary>
        /// <param name="query">Script na forma de string</param>
        /// <returns>Object</returns>
        public object ExecuteNonQuery(string query)
        {
            object ret = null;

            OraConnectionString stringconnection = new OraConnectionString(dataConn);
            using (var connection = (OracleConnection)DbConnection(stringconnection))
            {
                using (OracleCommand command = (OracleCommand)Command(query, connection))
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

            OraConnectionString stringconnection = new OraConnectionString(dataConn);
            // O leitor devolvido fica com a conexão, que se fecha quando ele é fechado
            var connection = (OracleConnection)DbConnection(stringconnection);
            try
            {
                using (OracleCommand command = (OracleCommand)Command(query, connection))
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
            OraConnectionString stringconnection = new OraConnectionString(dataConn);
            oracleConnection = (OracleConnection)this.DbConnection(stringconnection);

            oracleConnection.Open();

            return ((OracleCommand)Command(query, oracleConnection)).ExecuteReader();
        }

        /// <summary>
        /// Execução de Imagens
        /// </summary>
        /// <param name="query"></param>
        /// <param name="parametros"></param>
        /// <returns></returns>
        public object ExecuteUpdImage(string query, Dictionary<string, byte[]> parametros)
        {
            object ret = null;

            OraConnectionString stringconnection = new OraConnectionString(dataConn);
            // O leitor devolvido fica com a conexão, que se fecha quando ele é fechado
            var connection = (OracleConnection)DbConnection(stringconnection);
            try
            {
                using (OracleCommand command = (OracleCommand)Command(query, connection))
                {
                    //Abre conexão
                    connection.Open();

                    //Cria os Parametros
                    foreach (KeyValuePair<string, byte[]> i in parametros)
                        command.Parameters.Add(new OracleParameter(i.Key, i.Value));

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
            OracleDataReader ret = null;

            OraConnectionString stringconnection = new OraConnectionString(dataConn);

            using (var connection = (OracleConnection)DbConnection(stringconnection))
            {
                using (OracleCommand command = (OracleCommand)Command(parametros.query, connection))
                {
                    //Abre conexão
                    connection.Open();

                    //Parametros dos campos da tabela que esta desbloqueando 
                    //Utilizado no trigger para para gravar o registro
                    foreach (Parametro item in parametros.parametros.OrderBy(x => x.ordem))
                    {
                        switch (item.tipo)
                        {
                            case "string":
                                command.Parameters.Add(new OracleParameter(item.coluna, item.valor));
                                break;

                            case "int":
                                command.Parameters.Add(new OracleParameter(item.coluna, int.Parse(item.valor)));
                                break;

                            case "float":
                                command.Parameters.Add(new OracleParameter(item.coluna, float.Parse(item.valor)));
                                break;

                            case "datetime":
                                command.Parameters.Add(new OracleParameter(item.coluna, DateTime.Parse(item.valor)));
                                break;

                            case "bool":
                                command.Parameters.Add(new OracleParameter(item.coluna, bool.Parse(item.valor)));
                                break;

                            case "binary":
                                if (item.path.Length == 0)
                                    command.Parameters.Add(new OracleParameter(item.coluna, Encoding.UTF8.GetBytes(item.valor)));
                                else
                                {
                                    command.Parameters.Add(new OracleParameter(item.coluna, UtilConn.Data.ReadFile(item.path)));
                                }

                                break;
                        }
                    }

                    //Chaves da Tabela que esta desbloqueando
                    foreach (Chave item in parametros.chave.OrderBy(x => x.ordem))
                    {
                        switch (item.tipo)
                        {
                            case "string":
                                command.Parameters.Add(new OracleParameter(item.coluna, item.valor));
                                break;

                            case "int":
                                command.Parameters.Add(new OracleParameter(item.coluna, int.Parse(item.valor)));
                                break;

                            case "float":
                                command.Parameters.Add(new OracleParameter(item.coluna, float.Parse(item.valor)));
                                break;

                            case "datetime":
                                command.Parameters.Add(new OracleParameter(item.coluna, DateTime.Parse(item.valor)));
                                break;

                            case "bool":
                                command.Parameters.Add(new OracleParameter(item.coluna, bool.Parse(item.valor)));
                                break;
                        }
                    }

                    //Executa
                    ret = command.ExecuteReader();
                }
            }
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
            
            OracleDataAdapter oracleDataAdapter = (OracleDataAdapter)this.Adapter();

            OraConnectionString stringconnection = new OraConnectionString(dataConn);

            using (var connection = (OracleConnection)this.DbConnection(stringconnection))
            {
                using (OracleCommand oracleCommand = (OracleCommand)this.Command(query, connection))
                {
                    oracleDataAdapter.SelectCommand = oracleCommand;
                    connection.Open();
                    oracleDataAdapter.Fill(ds); 
                }
            }
            return ds;
        }

        /// <summary>
        /// Encerram as conexões com a Oracle
        /// </summary>
        public void Disconnect()
        {
            try
            {
                oracleConnection.Close();
            }
            catch (Exception)
            {}
        }
    }
}
