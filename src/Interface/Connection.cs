#region Imports

using PxLibrary.Models;
using System;
using System.Collections.Generic;
using System.Data;

#endregion

namespace PxLibrary.Interface
{
    /// <summary>
    ///    Interface generica de conexao com o banco
    /// </summary>
    internal interface Connection
    {
        /// <summary>
        /// Criação da conexão com o banco
        /// </summary>
        /// <param name="conn"></param>
        object DbConnection(ConnectionString conn);

        /// <summary>
        /// Transforma o comando usado na conversão para IDataReader
        /// </summary>
        /// <param name="command">Comando envido como string</param>
        /// <param name="Connection">Classe de conexão</param>
        object Command(String command, object Connection);

        /// <summary>
        /// Adaptação do comando para a import 
        /// </summary>
        /// <returns>Object DataAdapter()</returns>
        object Adapter();

        /// <summary>
        /// Método que executa o Get de uma Procedure, retornando um Reader Oracle com o Retorno da Procedure
        /// </summary>
        /// <param name="query">Script na forma de string</param>
        /// <returns>Object</returns>
        object Execute(string query);

        /// <summary>
        /// Método que executa o Get de uma Procedure, retornando um Reader Oracle com o Retorno da Procedure
        /// </summary>
        /// <param name="query">Script na forma de string</param>
        /// <returns>Object</returns>
        object ExecuteOpenConnection(string query);

        /// <summary>
        /// Realiza o método de escrita de imagem
        /// </summary>
        /// <param name="query">Script na forma de string</param>
        /// <param name="parametro">parametros dinamicos</param>
        /// <returns>Object</returns>
        object ExecuteUpdImage(string query, Dictionary<string, byte[]> parametro);

        /// <summary>
        /// utilizado em tenho MsSql e Odbc, para destravar um registro da tabela
        /// </summary>
        /// <param name="parametro">Classe que descreve o script, parametros da trasação e chaves da tabela</param>
        /// <returns></returns>
        object ExecuteUpdate(DtoUpdate parametro);

        /// <summary>
        /// Método que executa uma Query, atualizando os registros sem a necessidade de Procedure
        /// </summary>
        /// <param name="query">Script na forma de string</param>
        /// <returns>Retorna a quantidade de registros atualizados</returns>
        object ExecuteNonQuery(string query);

        /// <summary>
        /// Realiza a execução de consultas em SQL buscando dados
        /// </summary>
        /// <param name="query">Script na forma de string</param>
        /// <returns>DataSet preenchido</returns>
        DataSet Data(string query);

        /// <summary>
        /// Metodo para encerrar a conexão com o banco
        /// </summary>
        void Disconnect();
    }
}
