/*
 * Decrypts a Base64 AuthCode with DES, using the same ASCII key bytes as both key and IV, and
 * returns the plaintext as UTF-8.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace _evvaRen.Class
{
    /// <summary>
    /// 解开服务发的AuthCode：Base64的DES-CBC密文（PKCS7），密钥与向量相同
    /// </summary>
    public static class DESEncrypt
    {
        private const string Key = "EvR2026!";

        public static string DesDecrypt(string cipher)
        {
            byte[] key = Encoding.ASCII.GetBytes(Key);
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            using (MemoryStream ms = new MemoryStream())
            {
                // Disposing the CryptoStream writes the last block and removes padding, so ms is
                // read only after this block ends.
                using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(key, key), CryptoStreamMode.Write))
                {
                    byte[] data = Convert.FromBase64String(cipher);
                    cs.Write(data, 0, data.Length);
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }
    }
}
