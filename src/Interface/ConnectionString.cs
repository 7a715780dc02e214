#region Imports

using PxLibrary.Util;


#endregion

namespace PxLibrary.Interface
{
    /// <summary>
    /// Implementations read UtilConn.Data.Connection each time they are called, so settings changed
    /// later apply to the next connection.
    /// </summary>
    internal interface ConnectionString

    {
        /// <summary>
        /// Montar uma assinatura da conexão com os parametros substituiveis enviados
        /// </summary>
        /// <returns>string</returns>
        string ConnectionString();



    }
}
