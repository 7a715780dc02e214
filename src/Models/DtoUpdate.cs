#region Imports

using System;
using System.Collections.Generic;

#endregion

namespace PxLibrary.Models
{
    /// <summary>
    /// CLASSE DE ENVIO DE PARAMETROS PARA DESTRAVAR UM REGISTRO 
    /// </summary>
    [Serializable()]
    public class DtoUpdate
    {
        /// <summary>
        /// Clausula de UPDATE usado no destrave de registros
        /// </summary>
        public string query { get; set; }
        
        /// <summary>
        /// Classe de conexão recaido no update pai, (conexão aberta)
        /// </summary>
        public Conexao conexao { get; set; }

        /// <summary>
        /// Parametros dos campos exceto chave da tabela que esta sendo destravada
        /// <seealso cref="Parametro"/>
        /// </summary>
        public List<Parametro> parametros { get; set; }
        


        /// <summary>
        /// Chaves da tabela que esta destravando
        /// </summary>
        public List<Chave> chave { get; set; }
    }
}
