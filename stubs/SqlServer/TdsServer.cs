// Stand-in for SQL Server: listens on 127.0.0.1 and serves each client with a Sessao, which
// answers the part of TDS 7.4 that System.Data.SqlClient sends and runs the SQL on SQLite.

#region Imports

using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

#endregion

namespace PxLibrary.Stubs.SqlServer
{
    /// <summary>
    /// Servidor TDS que substitui o SQL Server; o banco de nome X é o arquivo SQLite pasta/X.db
    /// </summary>
    public class TdsServer
    {
        private readonly TcpListener listener;
        internal readonly string pasta;
        internal readonly string usuario;
        internal readonly string senha;

        /// <summary>
        /// Prepara o servidor; a porta 0 escolhe uma porta livre
        /// </summary>
        public TdsServer(int porta, string pasta, string usuario, string senha)
        {
            this.listener = new TcpListener(IPAddress.Loopback, porta);
            this.pasta = pasta;
            this.usuario = usuario;
            this.senha = senha;
        }

        /// <summary>
        /// Começa a aceitar conexões em segundo plano
        /// </summary>
        /// <returns>A porta em que escuta</returns>
        public int Start()
        {
            Directory.CreateDirectory(pasta);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient cliente = listener.AcceptTcpClient();
                    new Thread(() => new Sessao(this, cliente).Atender()) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        /// <summary>
        /// SqlServer &lt;porta&gt; &lt;pasta&gt; &lt;usuario&gt; &lt;senha&gt;
        /// </summary>
        public static void Main(string[] args)
        {
            int porta = new TdsServer(int.Parse(args[0]), args[1], args[2], args[3]).Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1," + porta);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
