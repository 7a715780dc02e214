#region Imports

using System;

using PxLibrary.Interface;
using PxLibrary.Models;

#endregion

namespace PxLibrary.Resource
{
    [Serializable()]
    internal class MsSqlConnectionString : ConnectionString
    {
        /// <summary>
        ///  Montar a assinatura da conexão com a base de dados SqlServer
        /// </summary>
        /// <returns>string</returns>
        public string ConnectionString()
        {
            // The parts are concatenated without quoting, so none of the values may contain ';'.
            // All four values are read from the shared settings each time this is called.
            return "server=" + UtilConn.Data.Connection.ServerName +
                ";database=" + UtilConn.Data.Connection.Database +
                ";UID=" + UtilConn.Data.Connection.UserId +
                ";PWD=" + UtilConn.Data.Connection.LogPass + ";";
        }
    }
}
