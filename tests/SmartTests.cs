#region Imports

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using PxLibrary.Dados;
using PxLibrary.Models;
using Xunit;

#endregion

namespace PxLibrary.Tests
{
    /// <summary>
    /// Um teste por trabalho do Smart, em cada dbms
    /// </summary>
    [Collection("Bancos")]
    public class SmartTests
    {
        [Theory, MemberData(nameof(Bancos.Todos), MemberType = typeof(Bancos))]
        public void Conecta_pelos_dois_construtores(string dbms)
        {
            string[] v = Bancos.Valores(dbms);
            Smart pelaModel = new Smart(new DataConn(v[0], v[1], v[2], v[3], v[4], v[5]));
            Assert.Equal("1", pelaModel.getArrayList("SELECT 1").Cast<string[]>().Single()[0]);

            // Bancos.Tabela connects through the six-string constructor.
            Smart pelosParametros = Bancos.Tabela(dbms);
            Assert.Equal("1", pelosParametros.getArrayList("SELECT 1").Cast<string[]>().Single()[0]);

            // uma segunda instância, para outro banco, não muda a conexão da primeira
            new Smart(dbms == "mssql" ? v[0] : v[0] + ".outro", v[1], v[2], "outro", dbms, "Outro");
            // Two rows here show the first instance still reaches the pessoa table after the
            // second Smart is created. For mssql the second instance points at the same server but
            // names database "outro".
            Assert.Equal(2, pelosParametros.getArrayList("SELECT id FROM pessoa").Count);
        }

        [Theory, MemberData(nameof(Bancos.Todos), MemberType = typeof(Bancos))]
        public void Senha_vem_do_ini_decifrada(string dbms)
        {
            string ini = Path.Combine(AppContext.BaseDirectory, "PxLibrary.ini");
            // "segredo" cifrado como o README ensina
            File.WriteAllText(ini, "[PXLIBRARY]\nLogPass=mBYvN12YBLYygpqOBGub/Q==\nLogPass2=mBYvN12YBLYygpqOBGub/Q==\n");
            try
            {
                // The argument password is wrong, so the SELECT succeeding proves the password
                // deciphered from the ini was used instead.
                string[] v = Bancos.Valores(dbms, "errada");
                DataConn conn = new DataConn(v[0], v[1], v[2], v[3], v[4], v[5]);
                Assert.Equal(Bancos.Senha, conn.LogPass);
                Assert.Equal("1", new Smart(conn).getArrayList("SELECT 1").Cast<string[]>().Single()[0]);

                // The extra leading "2" selects the LogPass2 entry.
                conn = new DataConn("2", v[0], v[1], v[2], v[3], v[4], v[5]);
                Assert.Equal(Bancos.Senha, conn.LogPass);
                Assert.Equal("1", new Smart(conn).getArrayList("SELECT 1").Cast<string[]>().Single()[0]);
            }
            finally
            {
                File.Delete(ini);
            }
        }

        [Theory, MemberData(nameof(Bancos.Todos), MemberType = typeof(Bancos))]
        public void GetArrayList_traz_cada_linha(string dbms)
        {
            Smart smart = Bancos.Tabela(dbms);

            // ORDER BY id fixes the row order so the rows can be checked by index.
            var linhas = smart.getArrayList("SELECT id, nome FROM pessoa ORDER BY id").Cast<string[]>().ToList();

            Assert.Equal(new[] { "1", "Ana" }, linhas[0]);
            Assert.Equal(new[] { "2", "Bruno" }, linhas[1]);
            Assert.Equal(2, linhas.Count);
        }

        [Theory, MemberData(nameof(Bancos.Todos), MemberType = typeof(Bancos))]
        public void Leitor_com_conexao_aberta_ate_Disconnect(string dbms)
        {
            Smart smart = Bancos.Tabela(dbms);

            // The reader is returned while its connection is still open. It stays readable until
            // Disconnect, which must also close it.
            IDataReader reader = smart.getIDataReader("SELECT nome FROM pessoa ORDER BY id");
            Assert.True(reader.Read());
            Assert.Equal("Ana", reader.GetValue(0).ToString());
            smart.Disconnect();
            Assert.True(reader.IsClosed);

            // ExecuteOpenConnection returns object, so the result is cast to IDataReader.
            reader = (IDataReader)smart.ExecuteOpenConnection("SELECT nome FROM pessoa WHERE id = 2");
            Assert.True(reader.Read());
            Assert.Equal("Bruno", reader.GetValue(0).ToString());
            smart.Disconnect();
        }

        [Theory, MemberData(nameof(Bancos.Todos), MemberType = typeof(Bancos))]
        public void GetDataSet_preenche(string dbms)
        {
            Smart smart = Bancos.Tabela(dbms);

            DataTable tabela = smart.getDataSet("SELECT id, nome FROM pessoa ORDER BY id").Tables[0];

            Assert.Equal(2, tabela.Rows.Count);
            Assert.Equal("Bruno", tabela.Rows[1]["nome"].ToString());
        }

        [Theory, MemberData(nameof(Bancos.Todos), MemberType = typeof(Bancos))]
        public void Execute_roda_o_comando(string dbms)
        {
            Smart smart = Bancos.Tabela(dbms);

            // For a statement with no rows, Execute's return value is ignored.
            smart.Execute("UPDATE pessoa SET nome = 'Carla' WHERE id = 2");

            Assert.Equal("Carla", smart.getArrayList("SELECT nome FROM pessoa WHERE id = 2").Cast<string[]>().Single()[0]);

            // o leitor devolvido se lê, e fechá-lo fecha a conexão
            using (IDataReader reader = (IDataReader)smart.Execute("SELECT nome FROM pessoa ORDER BY id"))
            {
                Assert.True(reader.Read());
                Assert.Equal("Ana", reader.GetValue(0).ToString());
            }
        }

        [Theory, MemberData(nameof(Bancos.Todos), MemberType = typeof(Bancos))]
        public void ExecuteUpdImage_grava_os_bytes(string dbms)
        {
            Smart smart = Bancos.Tabela(dbms);
            // The cast to byte wraps at 256, so i = 256 becomes 0 and every byte value appears in
            // the 9000 bytes.
            byte[] imagem = Enumerable.Range(0, 9000).Select(i => (byte)i).ToArray();

            // The dictionary key is the bare parameter name, without the "@" or ":" that P adds.
            smart.ExecuteUpdImage("UPDATE pessoa SET foto = " + Bancos.P(dbms, "foto") + " WHERE id = 1",
                new Dictionary<string, byte[]> { { "foto", imagem } });

            // hex() do SQLite: o driver ODBC entrega BLOB como texto
            Assert.Equal(Convert.ToHexString(imagem), smart.getArrayList("SELECT hex(foto) FROM pessoa WHERE id = 1").Cast<string[]>().Single()[0]);
        }

        [Theory, MemberData(nameof(Bancos.Todos), MemberType = typeof(Bancos))]
        public void ExecuteUpdate_liga_campos_e_chaves(string dbms)
        {
            Smart smart = Bancos.Tabela(dbms);
            // The parametros list is in shuffled order (ordem 3, 1, 5, 2, 4). Binding must
            // therefore follow ordem, not list position, or the positional "?" marks under odbc
            // would get the wrong values.
            DtoUpdate dto = new DtoUpdate
            {
                query = "UPDATE pessoa SET nome = " + Bancos.P(dbms, "nome") + ", idade = " + Bancos.P(dbms, "idade") +
                    ", peso = " + Bancos.P(dbms, "peso") + ", nascimento = " + Bancos.P(dbms, "nascimento") +
                    ", ativo = " + Bancos.P(dbms, "ativo") + " WHERE id = " + Bancos.P(dbms, "id"),
                parametros = new List<Parametro>
                {
                    new Parametro { coluna = "peso", valor = "61.5", tipo = "float", ordem = 3 },
                    new Parametro { coluna = "nome", valor = "Dora", tipo = "string", ordem = 1 },
                    new Parametro { coluna = "ativo", valor = "true", tipo = "bool", ordem = 5 },
                    new Parametro { coluna = "idade", valor = "42", tipo = "int", ordem = 2 },
                    new Parametro { coluna = "nascimento", valor = "1982-05-17 08:30:00", tipo = "datetime", ordem = 4 },
                },
                chave = new List<Chave> { new Chave { coluna = "id", valor = "2", tipo = "int", ordem = 1 } }
            };

            Assert.Equal(1, smart.ExecuteUpdate(dto));

            string[] linha = smart.getArrayList("SELECT nome, idade, peso, ativo, nascimento FROM pessoa WHERE id = 2").Cast<string[]>().Single();
            // The bool "true" is stored as 1 and the float keeps "61.5".
            Assert.Equal(new[] { "Dora", "42", "61.5", "1" }, linha.Take(4));
            // The date is parsed rather than compared as text, so any stored layout that
            // DateTime.Parse reads back as 1982-05-17 08:30 passes.
            Assert.Equal(new DateTime(1982, 5, 17, 8, 30, 0), DateTime.Parse(linha[4]));
        }
    }
}
