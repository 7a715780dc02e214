#region Imports

using System;
using System.Data;
using PxLibrary.Dados;

#endregion

namespace PxLibrary.Example
{
    /// <summary>
    /// Exemplo: recebe servidor, usuário, senha, banco, dbms e dsn, e depois os comandos SQL.
    /// Cada SELECT passa por getArrayList e imprime as linhas; os demais passam por Execute.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 6)
            {
                Console.Error.WriteLine("uso: Example <servidor> <usuario> <senha> <banco> <dbms> <dsn> [sql ...]");
                return 2;
            }

            Smart smart = new Smart(args[0], args[1], args[2], args[3], args[4], args[5]);
            int ret = 0;

            for (int i = 6; i < args.Length; i++)
            {
                try
                {
                    if (args[i].TrimStart().StartsWith("SELECT", StringComparison.OrdinalIgnoreCase))
                        foreach (string[] linha in smart.getArrayList(args[i]))
                            Console.WriteLine(string.Join(" | ", linha));
                    else
                        ((IDataReader)smart.Execute(args[i])).Close();
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex.Message);
                    ret = 1;
                }
            }
            return ret;
        }
    }
}
