#region Imports

using System;
using System.IO;

#endregion

namespace PxLibrary.Util
{
    /// <summary>
    /// Utilitários gerais da biblioteca, como a leitura do arquivo ini
    /// </summary>
    internal sealed class Util
    {
        private static volatile Util _instance;

        /// <summary>
        /// Cria uma instancia da classe de utilitários
        /// </summary>
        public static Util Instance
        {
            get
            {
                if (_instance == null)
                    lock (typeof(Util))
                        if (_instance == null)
                            _instance = new Util();
                return _instance;
            }
        }

        private Util()
        {
        }

        /// <summary>
        /// Busca o valor de uma chave no arquivo PxLibrary.ini da pasta da aplicação.
        /// O arquivo é lido a cada chamada; seção e chave não diferenciam maiúsculas.
        /// </summary>
        /// <param name="secao">Nome da seção, sem colchetes</param>
        /// <param name="chave">Nome da chave</param>
        /// <param name="padrao">Valor retornado quando o arquivo, a seção ou a chave não existem</param>
        /// <returns>string</returns>
        public string F_Busca_ini(string secao, string chave, string padrao)
        {
            string arquivo = Path.Combine(AppContext.BaseDirectory, "PxLibrary.ini");

            if (!File.Exists(arquivo))
                return padrao;

            string atual = null;
            foreach (string linha in File.ReadAllLines(arquivo))
            {
                string texto = linha.Trim();

                if (texto.StartsWith("[") && texto.EndsWith("]"))
                    atual = texto.Substring(1, texto.Length - 2).Trim();
                else if (string.Equals(atual, secao, StringComparison.OrdinalIgnoreCase) && texto.Contains("="))
                {
                    int igual = texto.IndexOf('=');
                    if (string.Equals(texto.Substring(0, igual).Trim(), chave, StringComparison.OrdinalIgnoreCase))
                        return texto.Substring(igual + 1).Trim();
                }
            }
            return padrao;
        }
    }
}
