/*
 * Encrypts and decrypts text with Rijndael in CBC mode, and reports the folder of the running
 * assembly. Both directions derive the same 32-byte key from the fixed password and salt through
 * Rfc2898DeriveBytes and use the ASCII bytes of the fixed IV string, so decryption needs the same
 * three values. Ciphertext is passed around as Base64.
 */
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace ALRADOR.Utils
{
    public static class Exchange
    {
        static readonly string PasswordHash = "PASSWORD_PLACEHOLDER";
        static readonly string SaltKey = "SALT_PLACEHOLDER";
        /// <summary>
        /// With the default 128-bit block size, this string must give exactly 16 ASCII bytes.
        /// </summary>
        static readonly string VIKey = "IV_PLACEHOLDER16";

        public static string Path() => Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();

        // Encrypt
        public static string Encrypt(string plainText)
        {
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            var keyBytes = new Rfc2898DeriveBytes(PasswordHash, Encoding.ASCII.GetBytes(SaltKey)).GetBytes(256 / 8);
            // Zero padding fills the last block with zero bytes, which Decrypt strips after
            // reading.
            var symmetricKey = new RijndaelManaged() { Mode = CipherMode.CBC, Padding = PaddingMode.Zeros };
            var encryptor = symmetricKey.CreateEncryptor(keyBytes, Encoding.ASCII.GetBytes(VIKey));

            byte[] cipherTextBytes;

            using (var memoryStream = new MemoryStream())
            {
                using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                {
                    cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                    cryptoStream.FlushFinalBlock();
                    // The buffer is taken after FlushFinalBlock so the final padded block is
                    // included.
                    cipherTextBytes = memoryStream.ToArray();
                    cryptoStream.Close();
                }
                memoryStream.Close();
            }
            return System.Convert.ToBase64String(cipherTextBytes);
        }

        // Decrypt
        public static string Decrypt(string encryptedText)
        {
            byte[] cipherTextBytes = System.Convert.FromBase64String(encryptedText);
            byte[] keyBytes = new Rfc2898DeriveBytes(PasswordHash, Encoding.ASCII.GetBytes(SaltKey)).GetBytes(256 / 8);

            // No padding is removed here, so the zero bytes added by Encrypt come back and are
            // trimmed below; text that itself ends in NUL characters loses them too.
            var symmetricKey = new RijndaelManaged() { Mode = CipherMode.CBC, Padding = PaddingMode.None };
            var decryptor = symmetricKey.CreateDecryptor(keyBytes, Encoding.ASCII.GetBytes(VIKey));

            var memoryStream = new MemoryStream(cipherTextBytes);
            var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
            byte[] plainTextBytes = new byte[cipherTextBytes.Length];

            int decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
            memoryStream.Close();
            cryptoStream.Close();

            return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount).TrimEnd("\0".ToCharArray());
        }
    }
}
