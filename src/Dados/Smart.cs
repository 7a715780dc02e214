#region Imports

using PxLibrary.Interface;
using PxLibrary.Models;
using PxLibrary.Providers;
using PxLibrary.Resource;
using System.Collections;
using System.Collections.Generic;
using System.Data;

#endregion


namespace PxLibrary.Dados
{
    /// <summary>
    /// Smart versão 1.0 RC1
    /// Objeto que montar a classe de conexão, providers e resource
    /// <list type="bullet">
    ///   <item>
    ///     <description>Pode ser instanciado pela model de connection</description>
    ///   </item>
    ///   <item>
    ///     <description>Pode ser instanciado pelos parametros normalmente</description>
    ///   </item>
    /// </list>
    /// </summary>
    public class Smart
    {
        /// <summary>
        /// Contrutor básico com a Datacon criada acima
        /// </summary>
        /// <param name="dataConn">DataCon</param>
        public Smart(DataConn dataConn)
        {
            this.dataConn = dataConn;
            Start();
        }

        /// <summary>
        /// Contrutor básico com parametros do convencional
        /// </summary>
        /// <param name="servername"></param>
        /// <param name="userid"></param>
        /// <param name="logpass"></param>
        /// <param name="databas"></param>
        /// <param name="dbms"></param>
        /// <param name="dsn"></param>
        public Smart(string servername, string userid, string logpass, string databas, string dbms, string dsn)
        {
            this.dataConn = new DataConn(servername, userid, logpass, databas, dbms, dsn);
            Start();
        }

        /// <summary>
        /// Start como controlador de conexão
        /// </summary>
        private void Start()
        {
            // Only the first three letters, uppercased, are compared: "mssql" gives MSS and "odbc"
            // gives ODB. Any other value goes to Oracle. A DBMS shorter than three characters
            // throws ArgumentOutOfRangeException, and a null one throws NullReferenceException.
            switch (this.dataConn.DBMS.Substring(0, 3).ToUpper())
            {
                case "ODB":
                    // The providers build their own connection strings. This field is not read
                    // anywhere in this class.
                    this.connectionString = new OdbcConnectionString(this.dataConn);
                    this.connection = new Odbc(this.dataConn);
                    break;

                case "MSS": //sqlserver
                    this.connectionString = new MsSqlConnectionString(this.dataConn);
                    this.connection = new MsSql(this.dataConn);
                    break;

                default: //oracle == default
                    this.connectionString = new OraConnectionString(this.dataConn);
                    this.connection = new Oracle(this.dataConn);
                    break;
            }
        }



        //valores de conexão desta instância, passados ao provider
        private DataConn dataConn;

        //connection criada como controle 
        private Connection connection;

        //criação da connectionstring que servira de controlador
        private ConnectionString connectionString;

        /// <summary>
        /// Query conhecida por SELECT retorna um ArrayList para leitura
        /// Ex. Algumas consultas não estavam retornando os dados, este novo método resolver
        /// </summary>
        /// <param name="query">Script na forma de string</param>
        /// <returns>ArrayList</returns>           
        public ArrayList getArrayList(string query)
        {
            // ReaderToArray reads the reader to the end before Disconnect closes the connection
            // left open by ExecuteOpenConnection, also when the query or the reading fails.
            try
            {
                return UtilConn.Data.ReaderToArray((IDataReader)this.connection.ExecuteOpenConnection(query));
            }
            finally
            {
                this.connection.Disconnect();
            }
        }

        /// <summary>
        /// Query conhecida por SELECT retorna um IDataReader para leitura
        /// Ex. Algumas consultas não estavam retornando os dados de primeira, este novo método resolver esse problema
        /// </summary>
        /// <param name="query">Script na forma de string</param>
        /// <returns>IDataReader</returns>  
        public IDataReader getIDataReader(string query)
        {
            // The connection stays open. The caller must call Disconnect after reading.
            return (IDataReader)this.connection.ExecuteOpenConnection(query);            
        }

        /// <param name="query"></param>
        /// <returns></returns>
        public DataSet getDataSet(string query)
        {
            return this.connection.Data(query);
        }

        /// <summary>
        /// Executa a query e retorna o DataReader do provider
        /// </summary>
        /// <param name="query">string no formato de BBDD</param>
        /// <returns></returns>
        public object Execute(string query)
        {
            return this.connection.Execute(query);
        }

        /// <param name="query"></param>
        /// <returns></returns>
        public object ExecuteOpenConnection(string query)
        {
            // The connection stays open until Disconnect is called.
            return this.connection.ExecuteOpenConnection(query);
        }

        /// <param name="query"></param>
        /// <param name="parametros"></param>
        /// <returns></returns>
        public object ExecuteUpdImage(string query, Dictionary<string, byte[]> parametros)
        {
            return this.connection.ExecuteUpdImage(query, parametros);
        }

        /// <summary>
        /// utilizado para destravar um registro na tabela descrita no parametro DtoUpdate
        /// </summary>
        /// <param name="parametros">Classe DtoUpdate, query de update, tabela, valores da transação</param>
        /// <returns></returns>
        public object ExecuteUpdate(DtoUpdate parametros)
        {
            return this.connection.ExecuteUpdate(parametros);
        }

        /// <summary>
        /// Encerrar uma conexão aberta pelo método ExecuteOpenConnection()
        /// </summary>
        public void Disconnect()
        {
            // This closes only the connection left open by this instance's most recent
            // ExecuteOpenConnection or getIDataReader.
            this.connection.Disconnect();
        }
    }
}
