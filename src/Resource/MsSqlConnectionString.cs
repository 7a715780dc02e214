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
        //Valores de conexão do Smart que criou a assinatura
        private DataConn dataConn;

        /// <summary>
        /// Assinatura com os valores de conexão recebidos
        /// </summary>
        /// <param name="dataConn">Valores de conexão</param>
        public MsSqlConnectionString(DataConn dataConn)
        {
            this.dataConn = dataConn;
        }

        /// <summary>
        ///  Montar a assinatura da conexão com a base de dados SqlServer
        /// </summary>
        /// <returns>string</returns>
        public string ConnectionString()
        {
            // The parts are concatenated without quoting, so none of the values may contain ';'.
            return "server=" + dataConn.ServerName +
                ";database=" + dataConn.Database +
                ";UID=" + dataConn.UserId +
                ";PWD=" + dataConn.LogPass + ";";
        }
    }
}
