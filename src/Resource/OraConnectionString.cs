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
        //Valores de conexão do Smart que criou a assinatura
        private DataConn dataConn;

        /// <summary>
        /// Assinatura com os valores de conexão recebidos
        /// </summary>
        /// <param name="dataConn">Valores de conexão</param>
        public OraConnectionString(DataConn dataConn)
        {
            this.dataConn = dataConn;
        }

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
            return "Data Source=" + dataConn.ServerName +
                ";Persist Security Info=True;User ID=" + dataConn.UserId +
                ";Password=" + dataConn.LogPass + ";Unicode=True";
        }
    }
}
