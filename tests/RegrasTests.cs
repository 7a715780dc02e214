#region Imports

using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using PxLibrary.Dados;
using PxLibrary.Models;
using Xunit;

#endregion

namespace PxLibrary.Tests
{
    /// <summary>
    /// As regras em que os trabalhos se apoiam
    /// </summary>
    [Collection("Bancos")]
    public class RegrasTests
    {
        [Fact]
        public void Senha_do_argumento_fica_sem_entrada_no_ini()
        {
            string ini = Path.Combine(AppContext.BaseDirectory, "PxLibrary.ini");

            // With no ini present, the password given as an argument is the one kept.
            Assert.Equal("argumento", new DataConn("srv", "px", "argumento", "db", "oracle", "").LogPass);

            // The ini has LogPass only under another section, and under [pxlibrary] an empty
            // logpass plus a ciphered logpass3. Neither of these may replace the argument password
            // in the six-argument constructor.
            File.WriteAllText(ini, "[OUTRA]\nLogPass=mBYvN12YBLYygpqOBGub/Q==\n[pxlibrary]\nlogpass=\nlogpass3=mBYvN12YBLYygpqOBGub/Q==\n");
            try
            {
                Assert.Equal("argumento", new DataConn("srv", "px", "argumento", "db", "oracle", "").LogPass);
                // A leading "3" makes DataConn read the logpass3 entry, and its deciphered value
                // must equal Bancos.Senha.
                Assert.Equal(Bancos.Senha, new DataConn("3", "srv", "px", "argumento", "db", "oracle", "").LogPass);
            }
            finally
            {
                File.Delete(ini);
            }
        }

        [Fact]
        public void Senha_errada_recusa_o_login_do_sql_server()
        {
            // Building Smart with a bad password does not throw, so the failure is expected on the
            // first query.
            Smart smart = Bancos.Conectar("mssql", "errada");

            SqlException erro = Assert.Throws<SqlException>(() => smart.getArrayList("SELECT 1"));

            // 18456 is SQL Server's login-failed error number, which SqlClient reports as
            // SqlException.Number.
            Assert.Equal(18456, erro.Number);
        }

        [Theory, MemberData(nameof(Bancos.Todos), MemberType = typeof(Bancos))]
        public void ExecuteUpdate_binario_do_texto_e_do_arquivo(string dbms)
        {
            Smart smart = Bancos.Tabela(dbms);
            string arquivo = Path.GetTempFileName();
            File.WriteAllBytes(arquivo, new byte[] { 0, 1, 2, 255 });
            try
            {
                // For odbc the placeholders are positional "?" marks, so the fields (ordem 1 and
                // 2) must be bound before the key.
                DtoUpdate dto = new DtoUpdate
                {
                    query = "UPDATE pessoa SET nome = " + Bancos.P(dbms, "nome") + ", foto = " + Bancos.P(dbms, "foto") + " WHERE id = " + Bancos.P(dbms, "id"),
                    parametros = new List<Parametro>
                    {
                        new Parametro { coluna = "nome", valor = "Ab", tipo = "binary", path = "", ordem = 1 },
                        new Parametro { coluna = "foto", valor = "", tipo = "binary", path = arquivo, ordem = 2 },
                    },
                    chave = new List<Chave> { new Chave { coluna = "id", valor = "1", tipo = "int", ordem = 1 } }
                };

                Assert.Equal(1, smart.ExecuteUpdate(dto));

                // "Ab" sent as binary stores bytes 0x41 0x62, so hex() gives "4162". The file
                // bytes 0, 1, 2 and 255 give "000102FF".
                string[] linha = smart.getArrayList("SELECT hex(nome), hex(foto) FROM pessoa WHERE id = 1").Cast<string[]>().Single();
                // o texto vai como os bytes dele
                Assert.Equal(new[] { "4162", "000102FF" }, linha);
            }
            finally
            {
                File.Delete(arquivo);
            }
        }

        [Theory, MemberData(nameof(Bancos.Todos), MemberType = typeof(Bancos))]
        public void Tabela_inexistente_mostra_o_erro_do_provider(string dbms)
        {
            Smart smart = Bancos.Conectar(dbms);

            // ThrowsAny accepts any DbException subclass, since each provider throws its own type.
            DbException erro = Assert.ThrowsAny<DbException>(() => smart.getArrayList("SELECT * FROM nao_existe"));

            Assert.Contains("nao_existe", erro.Message);
        }
    }
}
