#region Imports

using PxLibrary.Util;


#endregion

namespace PxLibrary.Interface
{
    /// <summary>
    /// Implementations read the DataConn given to their constructor each time they are called.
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
