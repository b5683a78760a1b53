// Stand-in for the PlaintextEncryption package: AES-256-CBC, key from the pass phrase by PBKDF2, all Base64.
using System;
using System.Security.Cryptography;
using System.Text;

namespace PlaintextEncryption
{
    public static class StringCipher
    {
        private const int SaltSize = 16;
        private const int IvSize = 16;
        private const int Iterations = 10000;

        public static string Encrypt(string plainText, string passPhrase)
        {
            byte[] salt = RandomNumberGenerator.GetBytes(SaltSize);
            byte[] iv = RandomNumberGenerator.GetBytes(IvSize);
            using Aes aes = Aes.Create();
            aes.Key = DeriveKey(passPhrase, salt);
            byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), iv, PaddingMode.PKCS7);
            return Convert.ToBase64String([.. salt, .. iv, .. cipher]);
        }

        public static string Decrypt(string cipherText, string passPhrase)
        {
            byte[] all = Convert.FromBase64String(cipherText);
            using Aes aes = Aes.Create();
            aes.Key = DeriveKey(passPhrase, all[..SaltSize]);
            byte[] plain = aes.DecryptCbc(all[(SaltSize + IvSize)..], all[SaltSize..(SaltSize + IvSize)], PaddingMode.PKCS7);
            // A wrong key that happens to leave valid padding still gives bytes that are not UTF-8 text.
            try { return new UTF8Encoding(false, true).GetString(plain); }
            catch (DecoderFallbackException) { throw new CryptographicException("Wrong pass phrase."); }
        }

        private static byte[] DeriveKey(string passPhrase, byte[] salt)
            => Rfc2898DeriveBytes.Pbkdf2(passPhrase, salt, Iterations, HashAlgorithmName.SHA256, 32);
    }
}
