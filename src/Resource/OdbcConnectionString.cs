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
        /// <summary>
        /// Montar a assinatura da conexão com a base de dados Odbc
        /// </summary>
        /// <returns>string</returns>
        public string ConnectionString()
        {
            // Values are concatenated without quoting. A ';' inside the DSN, user or password
            // would split the string into extra keywords.
            return "Dsn=" + UtilConn.Data.Connection.DSN 
                + ";uid=" + UtilConn.Data.Connection.UserId 
                + ";pwd=" + UtilConn.Data.Connection.LogPass;
        }
    }
}
