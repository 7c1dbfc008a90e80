/*
 * Turns text into Base64 AES-CBC ciphertext and back, with one 32-byte key that the constructor
 * derives and every call reuses. Encrypting puts a fresh random IV in front of the cipher bytes,
 * and decrypting splits those first 16 bytes off again, so both methods depend on that layout.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace HyperCasual.Storages
{
    /// <summary>
    /// Encrypts text with AES, the key derived from a pass phrase and a salt. Each result carries
    /// its own IV, in Base64. Decrypting text that was not made with the same key and salt throws.
    /// </summary>
    public class Enc
    {
        private readonly byte[] key;

        public Enc(string passPhrase, string salt)
        {
            var saltBytes = SHA256.HashData(Encoding.UTF8.GetBytes(salt ?? string.Empty));
            // PBKDF2 with SHA-256 stretches the pass phrase over the hashed salt, and its 32 bytes
            // of output make this an AES-256 key.
            key = Rfc2898DeriveBytes.Pbkdf2(passPhrase, saltBytes, 1000, HashAlgorithmName.SHA256, 32);
        }

        public string EncryptString(string plainText)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                aes.GenerateIV();
                var plain = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
                var cipher = aes.EncryptCbc(plain, aes.IV);
                // A 5-byte text pads to one 16-byte block, so the result is 16 + 16 = 32 bytes
                // before Base64.
                var result = new byte[aes.IV.Length + cipher.Length];
                Buffer.BlockCopy(aes.IV, 0, result, 0, aes.IV.Length);
                Buffer.BlockCopy(cipher, 0, result, aes.IV.Length, cipher.Length);
                return Convert.ToBase64String(result);
            }
        }

        public string DecryptString(string cipherText)
        {
            var data = Convert.FromBase64String(cipherText);
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                // BlockSize is counted in bits, so 128 / 8 gives the 16-byte IV.
                if (data.Length < aes.BlockSize / 8)
                {
                    throw new CryptographicException("The text is too short to hold an IV.");
                }
                var iv = new byte[aes.BlockSize / 8];
                Buffer.BlockCopy(data, 0, iv, 0, iv.Length);
                var cipher = new byte[data.Length - iv.Length];
                Buffer.BlockCopy(data, iv.Length, cipher, 0, cipher.Length);
                return Encoding.UTF8.GetString(aes.DecryptCbc(cipher, iv));
            }
        }
    }
}
