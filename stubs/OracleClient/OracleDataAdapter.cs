// Stand-in for System.Data.OracleClient: fills a DataSet from the SQLite reader of its SelectCommand.

#region Imports

using System.Data.Common;

#endregion

namespace System.Data.OracleClient
{
    /// <summary>
    /// Adaptador "Oracle" que preenche DataSet
    /// </summary>
    public class OracleDataAdapter : DbDataAdapter
    {
    }
}
