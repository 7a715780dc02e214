// Stand-in for SQL Server: one client's TDS 7.4 session. PRELOGIN, LOGIN7, SQL batches and RPC
// calls of sp_executesql; every answer comes from the SQLite file of the database named at login.

#region Imports

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

#endregion

namespace PxLibrary.Stubs.SqlServer
{
    /// <summary>
    /// Sessão TDS de um cliente
    /// </summary>
    internal class Sessao
    {
        //Tipos TDS das colunas e parametros
        private const byte INTN = 0x26, FLTN = 0x6D, DATETIMN = 0x6F, BITN = 0x68, NVARCHAR = 0xE7, BIGVARBINARY = 0xA5;

        //Collation padrão (Latin1_General, CI_AS) anunciada e usada no texto
        private static readonly byte[] collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private readonly TdsServer servidor;
        private readonly TcpClient cliente;
        private NetworkStream stream;
        private SqliteConnection banco;
        private int tamanhoPacote = 4096;
        private byte pacote;

        internal Sessao(TdsServer servidor, TcpClient cliente)
        {
            this.servidor = servidor;
            this.cliente = cliente;
        }

        /// <summary>
        /// Atende as mensagens do cliente até ele fechar a conexão
        /// </summary>
        internal void Atender()
        {
            try
            {
                using (cliente)
                using (stream = cliente.GetStream())
                {
                    while (true)
                    {
                        byte[] dados = Ler(out byte tipo);
                        switch (tipo)
                        {
                            case 0x12: //PRELOGIN: VERSION, ENCRYPTION = NOT_SUP, INSTOPT, MARS
                                Enviar(new byte[] { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF, 12, 0, 0, 0, 0, 0, 2, 0, 0 });
                                break;

                            case 0x10: //LOGIN7
                                if (!Login(dados))
                                    return;
                                break;

                            case 0x01: //SQL batch: ALL_HEADERS e o texto em UTF-16
                                int cabecalhos = BitConverter.ToInt32(dados, 0);
                                Executar(Encoding.Unicode.GetString(dados, cabecalhos, dados.Length - cabecalhos), new List<KeyValuePair<string, object>>(), false);
                                break;

                            case 0x03: //RPC
                                Rpc(dados);
                                break;

                            case 0x06: //Attention
                                Enviar(Resposta(w => Done(w, 0xFD, 0x20, 0, 0)));
                                break;
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                banco?.Dispose();
            }
        }

        /// <summary>
        /// Lê uma mensagem inteira, juntando os pacotes até o de fim de mensagem
        /// </summary>
        private byte[] Ler(out byte tipo)
        {
            MemoryStream mensagem = new MemoryStream();
            byte status;
            do
            {
                byte[] cabecalho = Exato(8);
                tipo = cabecalho[0];
                status = cabecalho[1];
                mensagem.Write(Exato((cabecalho[2] << 8 | cabecalho[3]) - 8));
            }
            while ((status & 0x01) == 0);
            return mensagem.ToArray();
        }

        private byte[] Exato(int n)
        {
            byte[] dados = new byte[n];
            for (int lido = 0, r; lido < n; lido += r)
                if ((r = stream.Read(dados, lido, n - lido)) == 0)
                    throw new EndOfStreamException();
            return dados;
        }

        /// <summary>
        /// Envia uma resposta em pacotes que não passam do tamanho negociado
        /// </summary>
        private void Enviar(byte[] dados)
        {
            int maximo = tamanhoPacote - 8;
            for (int i = 0; i == 0 || i < dados.Length; i += maximo)
            {
                int n = Math.Min(maximo, dados.Length - i);
                stream.Write(new byte[] { 0x04, (byte)(i + n >= dados.Length ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, ++pacote, 0 });
                stream.Write(dados, i, n);
            }
        }

        private static byte[] Resposta(Action<BinaryWriter> corpo)
        {
            MemoryStream ms = new MemoryStream();
            corpo(new BinaryWriter(ms));
            return ms.ToArray();
        }

        /// <summary>
        /// Escreve um token com o comprimento em USHORT na frente
        /// </summary>
        private static void Token(BinaryWriter w, byte tipo, Action<BinaryWriter> corpo)
        {
            byte[] dados = Resposta(corpo);
            w.Write(tipo);
            w.Write((ushort)dados.Length);
            w.Write(dados);
        }

        private static void BVarchar(BinaryWriter w, string texto)
        {
            w.Write((byte)texto.Length);
            w.Write(Encoding.Unicode.GetBytes(texto));
        }

        private static void Done(BinaryWriter w, byte token, int status, int comando, long linhas)
        {
            w.Write(token);
            w.Write((ushort)status);
            w.Write((ushort)comando);
            w.Write(linhas);
        }

        private static void Erro(BinaryWriter w, int numero, byte classe, string mensagem)
        {
            Token(w, 0xAA, e =>
            {
                e.Write(numero);
                e.Write((byte)1);
                e.Write(classe);
                e.Write((ushort)mensagem.Length);
                e.Write(Encoding.Unicode.GetBytes(mensagem));
                BVarchar(e, "PxLibrary");
                BVarchar(e, "");
                e.Write(1);
            });
        }

        private static void EnvChange(BinaryWriter w, byte tipo, string novo, string antigo)
        {
            Token(w, 0xE3, e =>
            {
                e.Write(tipo);
                BVarchar(e, novo);
                BVarchar(e, antigo);
            });
        }

        /// <summary>
        /// LOGIN7: confere usuário e senha e abre o banco SQLite pedido
        /// </summary>
        private bool Login(byte[] d)
        {
            string Campo(int pos) => Encoding.Unicode.GetString(d, BitConverter.ToUInt16(d, pos), BitConverter.ToUInt16(d, pos + 2) * 2);

            //A senha vem com os nibbles trocados e XOR 0xA5: desfaz na ordem inversa
            byte[] senha = new byte[BitConverter.ToUInt16(d, 46) * 2];
            for (int i = 0; i < senha.Length; i++)
            {
                int b = d[BitConverter.ToUInt16(d, 44) + i] ^ 0xA5;
                senha[i] = (byte)((b << 4 | b >> 4) & 0xFF);
            }

            string usuario = Campo(40);
            // Only the one user and password held by the server object are accepted, while SQL
            // Server checks against its own logins.
            if (usuario != servidor.usuario || Encoding.Unicode.GetString(senha) != servidor.senha)
            {
                Enviar(Resposta(w =>
                {
                    Erro(w, 18456, 14, "Login failed for user '" + usuario + "'.");
                    Done(w, 0xFD, 0x02, 0, 0);
                }));
                return false;
            }

            string database = Campo(68);
            // A database name with no matching file creates an empty SQLite file, since
            // Microsoft.Data.Sqlite opens read-write-create by default, whereas SQL Server refuses
            // the login for an unknown database.
            banco = new SqliteConnection("Data Source=" + Path.Combine(servidor.pasta, database + ".db"));
            banco.Open();

            int tamanho = BitConverter.ToInt32(d, 8);
            Enviar(Resposta(w =>
            {
                EnvChange(w, 1, database, "master");
                Token(w, 0xE3, e =>
                {
                    e.Write((byte)7);
                    e.Write((byte)collation.Length);
                    e.Write(collation);
                    e.Write((byte)0);
                });
                EnvChange(w, 4, tamanho.ToString(CultureInfo.InvariantCulture), tamanhoPacote.ToString(CultureInfo.InvariantCulture));
                Token(w, 0xAD, e =>
                {
                    e.Write((byte)1);
                    e.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                    BVarchar(e, "PxLibrary SQL Server stand-in");
                    e.Write(new byte[] { 12, 0, 0, 0 });
                });
                Done(w, 0xFD, 0, 0, 0);
            }));
            tamanhoPacote = tamanho;
            return true;
        }

        /// <summary>
        /// RPC de sp_executesql: o comando, as declarações e depois cada parametro
        /// </summary>
        private void Rpc(byte[] d)
        {
            int p = BitConverter.ToInt32(d, 0);
            int nome = BitConverter.ToUInt16(d, p);
            // The procedure name or id is skipped, so every RPC is run as sp_executesql, whatever
            // procedure the client named, unlike SQL Server, which runs the procedure asked for.
            p += 2 + (nome == 0xFFFF ? 2 : nome * 2) + 2;

            List<KeyValuePair<string, object>> valores = new List<KeyValuePair<string, object>>();
            while (p < d.Length && d[p] != 0xFF && d[p] != 0x80)
            {
                string parametro = Encoding.Unicode.GetString(d, p + 1, d[p] * 2);
                p += 1 + d[p] * 2 + 1;
                valores.Add(new KeyValuePair<string, object>(parametro, Valor(d, ref p)));
            }
            Executar((string)valores[0].Value, valores.GetRange(Math.Min(2, valores.Count), Math.Max(0, valores.Count - 2)), true);
        }

        /// <summary>
        /// Lê o TYPE_INFO e o valor de um parametro
        /// </summary>
        private static object Valor(byte[] d, ref int p)
        {
            byte tipo = d[p++];
            if (tipo == NVARCHAR || tipo == BIGVARBINARY)
            {
                int maximo = BitConverter.ToUInt16(d, p);
                p += tipo == NVARCHAR ? 7 : 2;
                MemoryStream bytes = new MemoryStream();
                if (maximo == 0xFFFF)
                {
                    //PLP: o total, depois pedaços até um de comprimento 0
                    bool nulo = BitConverter.ToUInt64(d, p) == ulong.MaxValue;
                    p += 8;
                    if (nulo)
                        return DBNull.Value;
                    for (int n; (n = BitConverter.ToInt32(d, p)) != 0; p += 4 + n)
                        bytes.Write(d, p + 4, n);
                    p += 4;
                }
                else
                {
                    int n = BitConverter.ToUInt16(d, p);
                    p += 2;
                    if (n == 0xFFFF)
                        return DBNull.Value;
                    bytes.Write(d, p, n);
                    p += n;
                }
                return tipo == NVARCHAR ? Encoding.Unicode.GetString(bytes.ToArray()) : bytes.ToArray();
            }

            int tamanho = d[p + 1];
            int i = p + 2;
            p = i + tamanho;
            if (tamanho == 0)
                return DBNull.Value;
            switch (tipo)
            {
                case INTN:
                    return tamanho == 1 ? d[i] : tamanho == 2 ? BitConverter.ToInt16(d, i) : tamanho == 4 ? BitConverter.ToInt32(d, i) : (object)BitConverter.ToInt64(d, i);
                case FLTN:
                    return tamanho == 4 ? BitConverter.ToSingle(d, i) : BitConverter.ToDouble(d, i);
                case BITN:
                    return d[i] != 0;
                case DATETIMN:
                    //Dias desde 1900-01-01 e trezentos avos de segundo
                    return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(d, i)).AddTicks(BitConverter.ToUInt32(d, i + 4) * 100000L / 3);
                default:
                    // SQL Server accepts parameters of many more types, such as decimal, date or
                    // uniqueidentifier, while this stub throws for them.
                    throw new NotSupportedException("TDS type 0x" + tipo.ToString("X2") + " is not supported by the SQL Server stand-in");
            }
        }

        /// <summary>
        /// Executa o SQL no SQLite e responde com COLMETADATA, ROW e DONE, ou ERROR
        /// </summary>
        private void Executar(string sql, List<KeyValuePair<string, object>> parametros, bool rpc)
        {
            byte[] resposta;
            try
            {
                resposta = Resposta(w =>
                {
                    // The text is run by SQLite, so it must be SQLite syntax, and T-SQL-only
                    // constructs fail here though SQL Server would run them.
                    using (SqliteCommand command = banco.CreateCommand())
                    {
                        command.CommandText = sql;
                        foreach (KeyValuePair<string, object> parametro in parametros)
                            command.Parameters.AddWithValue(parametro.Key, parametro.Value);

                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            int n = reader.FieldCount;
                            byte[] tipos = new byte[n];
                            List<object[]> linhas = new List<object[]>();
                            for (int i = 0; i < n; i++)
                                tipos[i] = Tipo(reader.GetDataTypeName(i));
                            while (reader.Read())
                            {
                                object[] linha = new object[n];
                                reader.GetValues(linha);
                                linhas.Add(linha);
                            }

                            // Only the first result set of the reader is sent back, where SQL
                            // Server sends one for each statement of a batch.
                            if (n > 0)
                                Resultado(w, reader, tipos, linhas);

                            int afetados = n > 0 ? linhas.Count : reader.RecordsAffected;
                            Done(w, rpc ? (byte)0xFF : (byte)0xFD, afetados < 0 ? 0 : 0x10 | (rpc ? 0x01 : 0), n > 0 ? 0xC1 : 0, Math.Max(0, afetados));
                        }
                    }
                    if (rpc)
                    {
                        w.Write((byte)0x79);
                        w.Write(0);
                        Done(w, 0xFE, 0, 0, 0);
                    }
                });
            }
            catch (Exception ex)
            {
                resposta = Resposta(w =>
                {
                    // Every failure is reported as error 50000, class 16, with SQLite's message,
                    // not the number and text SQL Server would give for the same fault.
                    Erro(w, 50000, 16, ex.Message);
                    Done(w, rpc ? (byte)0xFE : (byte)0xFD, 0x02, 0, 0);
                });
            }
            Enviar(resposta);
        }

        /// <summary>
        /// Tipo TDS de uma coluna pelo tipo declarado no SQLite, ou pelo valor
        /// </summary>
        private static byte Tipo(string declarado)
        {
            // Columns come back only as 8-byte INTN, 8-byte FLTN, NVARCHAR or BIGVARBINARY
            // (max-length), while SQL Server describes each column by its own type, such as int,
            // datetime or decimal, so dates arrive here as text.
            string t = declarado.ToUpperInvariant();
            if (t.Contains("INT"))
                return INTN;
            if (t.Contains("REAL") || t.Contains("FLOA") || t.Contains("DOUB"))
                return FLTN;
            return t.Contains("BLOB") ? BIGVARBINARY : NVARCHAR;
        }

        private static void Resultado(BinaryWriter w, SqliteDataReader reader, byte[] tipos, List<object[]> linhas)
        {
            w.Write((byte)0x81);
            w.Write((ushort)tipos.Length);
            for (int i = 0; i < tipos.Length; i++)
            {
                w.Write(0);
                w.Write((ushort)0x0001);
                w.Write(tipos[i]);
                if (tipos[i] == INTN || tipos[i] == FLTN)
                    w.Write((byte)8);
                else
                    w.Write((ushort)0xFFFF);
                if (tipos[i] == NVARCHAR)
                    w.Write(collation);
                BVarchar(w, reader.GetName(i));
            }

            foreach (object[] linha in linhas)
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < tipos.Length; i++)
                {
                    object v = linha[i];
                    if (tipos[i] == INTN || tipos[i] == FLTN)
                    {
                        w.Write((byte)(v is DBNull ? 0 : 8));
                        if (v is DBNull)
                            continue;
                        if (tipos[i] == INTN)
                            w.Write(Convert.ToInt64(v, CultureInfo.InvariantCulture));
                        else
                            w.Write(Convert.ToDouble(v, CultureInfo.InvariantCulture));
                    }
                    else if (v is DBNull)
                        w.Write(ulong.MaxValue);
                    else
                    {
                        //PLP: o total, um pedaço e o terminador
                        byte[] bytes = tipos[i] == BIGVARBINARY && v is byte[] b ? b
                            : (tipos[i] == NVARCHAR ? Encoding.Unicode : Encoding.UTF8).GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture));
                        w.Write((ulong)bytes.Length);
                        if (bytes.Length > 0)
                        {
                            w.Write(bytes.Length);
                            w.Write(bytes);
                        }
                        w.Write(0);
                    }
                }
            }
        }
    }
}
