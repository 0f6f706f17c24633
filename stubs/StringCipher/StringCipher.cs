// Stand-in for the EncryptStringSample.StringCipher helper: passphrase encryption of text (AES-256-CBC,
// key derived from the passphrase with PBKDF2-SHA256 over a random salt; salt and IV travel in front of
// the cipher text, all Base64) and HMAC-SHA256 signing (lower-case hex).
using System;
using System.Security.Cryptography;
using System.Text;

namespace EncryptStringSample
{
    public static class StringCipher
    {
        const int SaltSize = 16;
        const int IvSize = 16;
        const int KeySize = 32;
        const int Iterations = 10000;

        public static string Encrypt(string plainText, string passPhrase)
        {
            byte[] salt = RandomNumberGenerator.GetBytes(SaltSize);
            byte[] iv = RandomNumberGenerator.GetBytes(IvSize);
            byte[] plain = Encoding.UTF8.GetBytes(plainText ?? "");
            using (Aes aes = Aes.Create())
            {
                aes.Key = DeriveKey(passPhrase, salt);
                byte[] cipher = aes.EncryptCbc(plain, iv, PaddingMode.PKCS7);
                byte[] all = new byte[SaltSize + IvSize + cipher.Length];
                Buffer.BlockCopy(salt, 0, all, 0, SaltSize);
                Buffer.BlockCopy(iv, 0, all, SaltSize, IvSize);
                Buffer.BlockCopy(cipher, 0, all, SaltSize + IvSize, cipher.Length);
                return Convert.ToBase64String(all);
            }
        }

        // Throws (FormatException / CryptographicException) on text that was not made by Encrypt
        // with the same passphrase.
        public static string Decrypt(string cipherText, string passPhrase)
        {
            byte[] all = Convert.FromBase64String(cipherText.Trim());
            if (all.Length < SaltSize + IvSize + 16) throw new CryptographicException("Cipher text too short.");
            byte[] salt = new byte[SaltSize];
            byte[] iv = new byte[IvSize];
            byte[] cipher = new byte[all.Length - SaltSize - IvSize];
            Buffer.BlockCopy(all, 0, salt, 0, SaltSize);
            Buffer.BlockCopy(all, SaltSize, iv, 0, IvSize);
            Buffer.BlockCopy(all, SaltSize + IvSize, cipher, 0, cipher.Length);
            using (Aes aes = Aes.Create())
            {
                aes.Key = DeriveKey(passPhrase, salt);
                return Encoding.UTF8.GetString(aes.DecryptCbc(cipher, iv, PaddingMode.PKCS7));
            }
        }

        public static string ComputeHmac(byte[] data, byte[] key)
        {
            byte[] hash = HMACSHA256.HashData(key ?? new byte[0], data ?? new byte[0]);
            return Convert.ToHexString(hash).ToLowerInvariant();
        }

        static byte[] DeriveKey(string passPhrase, byte[] salt)
        {
            return Rfc2898DeriveBytes.Pbkdf2(passPhrase ?? "", salt, Iterations, HashAlgorithmName.SHA256, KeySize);
        }
    }
}
