#region Imports

using System;
using System.Security.Cryptography;
using System.Text;

#endregion

namespace PxLibrary.Util
{
    /// <summary>
    /// Decifra a senha (LogPass) gravada no arquivo ini
    /// </summary>
    internal static class Encrypt
    {
        //Chave e vetor fixos do AES-128-CBC, em hexadecimal
        private static readonly byte[] chave = Convert.FromHexString("bcb4decd0005f34e76a1c0b9562ea3d2");
        private static readonly byte[] vetor = Convert.FromHexString("24e7752bf59b1637fea25d568d9b08ad");

        /// <summary>
        /// Decifra um texto em Base64 cifrado com AES-128-CBC e preenchimento PKCS7
        /// </summary>
        /// <param name="texto">Texto cifrado em Base64</param>
        /// <returns>Texto decifrado</returns>
        public static string DecryptString(string texto)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = chave;
                return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(texto), vetor, PaddingMode.PKCS7));
            }
        }
    }
}
