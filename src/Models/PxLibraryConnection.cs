#region Imports

using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using PxLibrary.Util;

#endregion

namespace PxLibrary.Models
{
    internal sealed class UtilConn
    {
        private static volatile UtilConn _instance;

        /// <summary>
        /// Cria uma instancia da classe principal
        /// </summary>
        public static UtilConn Data
        {
            get
            {
                // Double-checked lock. The volatile field means other threads only ever see a
                // fully constructed instance.
                if (_instance == null)
                    lock (typeof(UtilConn))
                        if (_instance == null)
                            _instance = new UtilConn();
                return _instance;
            }
        }

        private UtilConn()
        {
        }

        /// <summary>
        /// A single shared setting for the whole process. Smart does not use it: each instance keeps
        /// its own DataConn and hands it to its provider.
        /// </summary>
        private DataConn _connection;

        /// <summary>
        /// Armazena as informaçoes de conexão
        /// </summary>
        /// <value>O Objeto connection.</value>
        public DataConn Connection
        {
            get
            {
                return _connection;
            }
            set
            {
                _connection = value;
            }
        }

        /// <summary>
        ///  Converte um DataReader em Array
        /// </summary>
        /// <param name="reader">IDataReader para leitura</param>
        /// <returns>ArrayList</returns>
        internal ArrayList ReaderToArray(IDataReader reader)
        {
            ArrayList list = new ArrayList();
            string[] arRow = null;
            // FieldCount is read once. Each value is stored as text through ToString, and DBNull
            // becomes an empty string.
            int n = reader.FieldCount;
            while (reader.Read())
            {
                arRow = new string[n];
                for (int i = 0; i < n; i++)
                    arRow[i] = reader.GetValue(i).ToString();
                list.Add(arRow);
            }
            return list;
        }

        internal byte[] ReadFile(string sPath)
        {

            //Initialize byte array with a null value initially.
            byte[] data = null;

            //Use FileInfo object to get file size.
            FileInfo fInfo = new FileInfo(sPath);
            // The file length is cast to int for ReadBytes, which sets the size of the array that
            // is read.
            long numBytes = fInfo.Length;

            //Open FileStream to read file
            FileStream fStream = new FileStream(sPath, FileMode.Open, FileAccess.Read);

            //Use BinaryReader to read file stream into byte array.
            BinaryReader br = new BinaryReader(fStream);

            //When you use BinaryReader, you need to supply number of bytes to read from file.
            //In this case we want to read entire file. So supplying total number of bytes.
            data = br.ReadBytes((int)numBytes);

            //Close BinaryReader
            br.Close();

            //Close FileStream
            fStream.Close();

            return data;
        }

        /// <summary>
        /// Converte uma string em Binary
        /// </summary>
        /// <param name="data">string em binario</param>
        /// <returns>Retorna o binary como string</returns>
        public static string StringToBinary(string data)
        {
            StringBuilder sb = new StringBuilder();

            foreach (char c in data.ToCharArray())
            {
                // Characters above 255 give more than eight digits, for example code 256 gives
                // "100000000". A null data throws.
                sb.Append(Convert.ToString((int)c, 2).PadLeft(8, '0'));
            }

            return sb.ToString();
        }
    }

    [Serializable()]
    public sealed class DataConn
    {
        internal string ServerName;
        internal string UserId;
        internal string LogPass;
        internal string Database;
        internal string DBMS;
        internal string DSN;

        /// <summary>
        /// Conexão normal
        /// </summary>
        public DataConn(string servername, string userid, string logpass, string databas, string dbms, string dsn)
        {
            ServerName = servername;
            UserId = userid;
            // A LogPass entry in the ini file takes precedence over the logpass argument and is
            // decrypted first. The argument is only used when that entry is empty.
            LogPass = (Util.Util.Instance.F_Busca_ini("PXLIBRARY", "LogPass", "").Length > 0) ? Util.Encrypt.DecryptString(Util.Util.Instance.F_Busca_ini("PXLIBRARY", "LogPass", "")) : logpass;
            Database = databas;
            DBMS = dbms;
            DSN = dsn;
        }

        /// <summary>
        /// Conexão caso tenha mais de um inifile
        /// </summary>
        public DataConn(string numero_conexao, string servername, string userid, string logpass, string databas, string dbms, string dsn)
        {
            ServerName = servername;
            UserId = userid;
            // The ini key is suffixed with numero_conexao, for example "2" looks up "LogPass2". An
            // empty entry falls back to logpass.
            LogPass = (Util.Util.Instance.F_Busca_ini("PXLIBRARY", ("LogPass" + numero_conexao), "").Length > 0) ? Util.Encrypt.DecryptString(Util.Util.Instance.F_Busca_ini("PXLIBRARY", ("LogPass" + numero_conexao), "")) : logpass;
            Database = databas;
            DBMS = dbms;
            DSN = dsn;
        }

        private DataConn() { }
    }
}
