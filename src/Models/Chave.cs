#region Imports

using System;

#endregion

namespace PxLibrary.Models
{
    /// <summary>
    /// CLASSE QUE INDICAR QUAIS CAMPOS DA TABELA SÃO PRIMARY KEY ou que fazem parte da chave primára
    /// </summary>
    [Serializable()]
    public class Chave
    {
        /// <summary>
        /// Define o nome da coluna
        /// </summary>
        public string coluna { get; set; }

        /// <summary>
        /// Define o valor como string
        /// </summary>
        public string valor { get; set; }


        /// <summary>
        /// Tipo do campo enviado como string
        /// </summary>
        public string tipo { get; set; }

        /// <summary>
        /// ORDEM DOS CAMPO QUE FAZEM PARTE DE UMA CHAVE 
        /// </summary>
        public int ordem { get; set; }
    }
}
