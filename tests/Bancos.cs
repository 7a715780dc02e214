#region Imports

using System;
using System.IO;
using PxLibrary.Dados;
using PxLibrary.Stubs.SqlServer;
using Xunit;

#endregion

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PxLibrary.Tests
{
    /// <summary>
    /// Os bancos de teste de cada dbms, e a conexão com cada um deles
    /// </summary>
    public static class Bancos
    {
        /// <summary>
        /// Usuário e senha aceitos pelos servidores de teste
        /// </summary>
        public const string Usuario = "px";
        public const string Senha = "segredo";

        /// <summary>
        /// As linhas de cada teoria: um dbms por linha
        /// </summary>
        public static readonly TheoryData<string> Todos = new TheoryData<string> { "oracle", "odbc", "mssql" };

        /// <summary>
        /// O substituto do SQL Server, iniciado uma vez para a execução numa porta livre de 127.0.0.1
        /// </summary>
        private static readonly Lazy<int> porta = new Lazy<int>(() =>
            new TdsServer(0, Path.Combine(Path.GetTempPath(), "pxlibrary-mssql"), Usuario, Senha).Start());

        /// <summary>
        /// Os seis valores de conexão do dbms
        /// </summary>
        public static string[] Valores(string dbms, string senha = Senha)
        {
            switch (dbms)
            {
                case "mssql":
                    return new[] { "127.0.0.1," + porta.Value, Usuario, senha, "pxlibrary", dbms, "" };

                case "odbc":
                    return new[] { "", Usuario, senha, "", dbms, "PxLibrary" };

                default:
                    return new[] { Path.Combine(Path.GetTempPath(), "pxlibrary-oracle.db"), Usuario, senha, "pxlibrary", dbms, "" };
            }
        }

        /// <summary>
        /// Conecta pelo construtor de parametros
        /// </summary>
        public static Smart Conectar(string dbms, string senha = Senha)
        {
            string[] v = Valores(dbms, senha);
            return new Smart(v[0], v[1], v[2], v[3], v[4], v[5]);
        }

        /// <summary>
        /// Como o SQL do dbms se refere a um parametro
        /// </summary>
        public static string P(string dbms, string nome)
        {
            return dbms == "odbc" ? "?" : dbms == "mssql" ? "@" + nome : ":" + nome;
        }

        /// <summary>
        /// Cria a tabela de teste com duas linhas
        /// </summary>
        public static Smart Tabela(string dbms)
        {
            Smart smart = Conectar(dbms);
            smart.Execute("DROP TABLE IF EXISTS pessoa");
            smart.Execute("CREATE TABLE pessoa (id INTEGER, nome TEXT, idade INTEGER, peso REAL, nascimento TEXT, ativo INTEGER, foto BLOB)");
            smart.Execute("INSERT INTO pessoa (id, nome) VALUES (1, 'Ana')");
            smart.Execute("INSERT INTO pessoa (id, nome) VALUES (2, 'Bruno')");
            return smart;
        }
    }
}
