// Stand-in for the outside password encryption library (Adapter4Erp): encrypts a password to
// Base64 text and back with AES, under a key derived here from a fixed pass phrase; a random IV
// leads the cipher text.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Adapter4Erp.impl.util.encryption
{
    public static class PasswordEncryption
    {
        private static readonly byte[] key = new Rfc2898DeriveBytes("Adapter4Erp password key", Encoding.UTF8.GetBytes("Adapter4Erp salt"), 1000).GetBytes(32);

        public static string getEncryptionPassword(string password)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                byte[] plain = Encoding.UTF8.GetBytes(password);
                byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                byte[] result = new byte[aes.IV.Length + cipher.Length];
                aes.IV.CopyTo(result, 0);
                cipher.CopyTo(result, aes.IV.Length);
                return Convert.ToBase64String(result);
            }
        }

        public static string getDecryptedPasswords(string encryptedPassword)
        {
            byte[] data = Convert.FromBase64String(encryptedPassword);
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                byte[] iv = new byte[16];
                Array.Copy(data, iv, 16);
                aes.IV = iv;
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 16, data.Length - 16));
            }
        }
    }
}
