/*
 * Wraps AES with a fixed key and IV supplied at construction, turning a string into Base64
 * ciphertext and back. Both directions encode text as UTF-8 and create a fresh AesManaged for each
 * call, so the instance keeps no state beyond the two arrays.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace EvdeRex.Cryptography.Public
{
    public class SimpleAES
    {
        /// <summary>
        /// Only null is rejected here; a key or IV of the wrong length throws when assigned to
        /// AesManaged during the first Encrypt or Decrypt.
        /// </summary>
        public SimpleAES(byte[] key, byte[] iv)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            if (iv == null)
            {
                throw new ArgumentNullException("iv");
            }

            this.EncryptionKey = key;
            this.EncryptionVector = iv;
        }

        private byte[] EncryptionKey { get; set; }

        private byte[] EncryptionVector { get; set; }

        public string Encrypt(string dataToEncrypt)
        {
            return Private_Encrypt(dataToEncrypt);
        }
        
        private string Private_Encrypt(string dataToEncrypt)
        {
            // AesManaged defaults to CBC mode with PKCS7 padding, so the output is always a whole
            // number of 16-byte blocks.
            AesManaged aes = new AesManaged();
            aes.Key = EncryptionKey;
            aes.IV = EncryptionVector;

            using (MemoryStream cipherStream = new MemoryStream())
            {
                using (CryptoStream cryptoStream = new CryptoStream(cipherStream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] plainTextContent = Encoding.UTF8.GetBytes(dataToEncrypt);
                    cryptoStream.Write(plainTextContent, 0, plainTextContent.Length);
                    cryptoStream.FlushFinalBlock();
                    cryptoStream.Close();
                    // MemoryStream.ToArray still works after the CryptoStream has closed the
                    // underlying stream.
                    return Convert.ToBase64String(cipherStream.ToArray());
                }
            }
        }

        public string Decrypt(string encryptedString)
        {
            return Private_Decrypt(encryptedString);
        }

        private string Private_Decrypt(string encryptedString)
        {
            AesManaged aes = new AesManaged();
            // Invalid Base64 throws a FormatException before any decryption starts.
            var cipherBytes = Convert.FromBase64String(encryptedString);

            aes.Key = EncryptionKey;
            aes.IV = EncryptionVector;

            using (MemoryStream plainStream = new MemoryStream())
            {
                using (CryptoStream decryptStream = new CryptoStream(plainStream, aes.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    decryptStream.Write(cipherBytes, 0, cipherBytes.Length);
                    decryptStream.Flush();
                    // Close runs the final block, where a wrong key, wrong IV or corrupt data
                    // shows up as a padding CryptographicException.
                    decryptStream.Close();
                    var results = plainStream.ToArray();
                    return Encoding.UTF8.GetString(results, 0, results.Length);
                }
            }
        }
    }
}
