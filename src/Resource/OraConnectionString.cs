#region Imports

using System;

using PxLibrary.Interface;
using PxLibrary.Models;

#endregion


namespace PxLibrary.Resource
{
    [Serializable()]
    internal class OraConnectionString : ConnectionString

    {
        /// <summary>
        /// Montar uma assinatura da conexão oracle com os parametros substituiveis enviados 
        /// e retorna uma conexão Oracle
        /// </summary>
        /// <returns>string</returns>
        public string ConnectionString()
        {
            // Persist Security Info=True keeps the password readable in the connection's
            // ConnectionString after it is opened. Values are not quoted, so they must not contain
            // ';'.
            return "Data Source=" + UtilConn.Data.Connection.ServerName +
                ";Persist Security Info=True;User ID=" + UtilConn.Data.Connection.UserId +
                ";Password=" + UtilConn.Data.Connection.LogPass + ";Unicode=True";
        }
    }
}
