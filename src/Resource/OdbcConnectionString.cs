#region Imports

using System;

using PxLibrary.Interface;
using PxLibrary.Models;

#endregion


namespace PxLibrary.Resource
{
    [Serializable()]
    internal class OdbcConnectionString : ConnectionString
    {
        //Valores de conexão do Smart que criou a assinatura
        private DataConn dataConn;

        /// <summary>
        /// Assinatura com os valores de conexão recebidos
        /// </summary>
        /// <param name="dataConn">Valores de conexão</param>
        public OdbcConnectionString(DataConn dataConn)
        {
            this.dataConn = dataConn;
        }

        /// <summary>
        /// Montar a assinatura da conexão com a base de dados Odbc
        /// </summary>
        /// <returns>string</returns>
        public string ConnectionString()
        {
            // Values are concatenated without quoting. A ';' inside the DSN, user or password
            // would split the string into extra keywords.
            return "Dsn=" + dataConn.DSN 
                + ";uid=" + dataConn.UserId 
                + ";pwd=" + dataConn.LogPass;
        }
    }
}
