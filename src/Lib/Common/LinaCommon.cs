using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Lina.Common
{
    public static class LinaCommon
    {
        /// <summary>The number left-padded with dolgu to uzunluk characters.</summary>
        public static string SayiToMetinSolaEkle(int sayi, int uzunluk, string dolgu)
        {
            return sayi.ToString(CultureInfo.InvariantCulture).PadLeft(uzunluk, dolgu[0]);
        }

        /// <summary>
        /// AES-256-CBC of the UTF-8 text; the key is SHA-256 of the UTF-8 anahtar. The output is
        /// Base64 of the random 16-byte IV followed by the cipher text.
        /// </summary>
        public static string Sifrele(string metin, string anahtar)
        {
            if (metin == null)
            {
                return null;
            }
            using (var sha = SHA256.Create())
            using (var aes = Aes.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(anahtar));
                aes.GenerateIV();
                using (var ms = new MemoryStream())
                {
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    using (var cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] veri = Encoding.UTF8.GetBytes(metin);
                        cs.Write(veri, 0, veri.Length);
                    }
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }
    }
}
