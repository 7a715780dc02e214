#region Imports

using System;

#endregion

namespace PxLibrary.Models
{
    /// <summary>
    /// path is only read when tipo is "binary". An empty path means valor is converted to text
    /// instead, but path must never be null.
    /// </summary>
    [Serializable()]
    public class Parametro
    {
        /// <summary>
        /// Define o nome da Coluna
        /// </summary>
        public string coluna { get; set; }

        /// <summary>
        /// Define o Valor do campo
        /// </summary>
        public string valor { get; set; }


        /// <summary>
        /// Tipo do campo que esta sendo enviado
        /// </summary>
        public string tipo { get; set; }

        /// <summary>
        /// Somente se o tipo for Binary
        /// </summary>
        public string path { get; set; }

        /// <summary>
        /// Ordem do parametro no comando
        /// </summary>
        public int ordem { get; set; }
    }
}
