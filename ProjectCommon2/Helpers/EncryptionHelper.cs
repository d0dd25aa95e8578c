using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace ProjectCommon2.Helpers
{
    public class EncryptionHelper
    {
        /// <summary>
        /// This simple class is nice if you are implementing encryption
        /// within a web site where you only have the option of storing
        /// the key using machine.config (e.g. you don't have permissions
        /// to use DpapiProtectedConfigurationProvider) because it 
        /// eliminates the need for storing keys and provides enough 
        /// protection for most scenarios.
        /// </summary>
        public class SimpleButInsecure
        {
            // Using simpler key generation means that the key effectively
            // derived from the  passphrase. Thus, if you have the passpasshrase 
            // you can generate the key.  If not, well, you're sunk.
            private const string PASSPHRASE = "<passphrase-placeholder>";

            // Salt bytes must be at least 8 bytes.
            private const string SALT = "<salt-placeholder>";

            // Hash type can be "MD5" or "SHA1"
            private const string HASHTYPE = "SHA1";

            // Initial vectors bytes must match block size.
            private const string INITVECTOR = "IV_PLACEHOLDER16";
            
            // Key size should be 128, 192 or 256. 
            // Type and value must match those specified when encrypting.
            private const int KEYSIZE = 256;
            
            // Iteration determines the strength of salting.
            private const int PWITERATIONS = 2;

            public static string Encrypt(string value)
            {
                byte[] encodedBytes = EncryptToBytes(value);
                string encodedString = Convert.ToBase64String(encodedBytes);

                return encodedString;
            }

            public static byte[] EncryptToBytes(string value) {
                byte[] initVectorBytes = Encoding.ASCII.GetBytes(INITVECTOR);
                byte[] saltBytes = Encoding.ASCII.GetBytes(SALT);
                byte[] plainTextBytes = Encoding.UTF8.GetBytes(value);

                PasswordDeriveBytes password = new PasswordDeriveBytes(PASSPHRASE, saltBytes, HASHTYPE, PWITERATIONS);
                byte[] keyBytes = password.GetBytes(KEYSIZE / 8);
                RijndaelManaged symmetricKey = new RijndaelManaged();
                symmetricKey.Mode = CipherMode.CBC;

                using (ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes)) {
                    using (MemoryStream memoryStream = new MemoryStream()) {
                        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write)) {
                            cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                            cryptoStream.FlushFinalBlock();
                        }

                        return memoryStream.ToArray();
                    }
                }
            }


            public static string DecryptFromBytes(byte[] value) {
                byte[] initVectorBytes = Encoding.ASCII.GetBytes(INITVECTOR);
                byte[] saltBytes = Encoding.ASCII.GetBytes(SALT);

                PasswordDeriveBytes password = new PasswordDeriveBytes(PASSPHRASE, saltBytes, HASHTYPE, PWITERATIONS);
                byte[] keyBytes = password.GetBytes(KEYSIZE / 8);
                RijndaelManaged symmetricKey = new RijndaelManaged();
                symmetricKey.Mode = CipherMode.CBC;

                using (ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes)) {
                    using (MemoryStream memoryStream = new MemoryStream(value)) {
                        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read)) {
                            byte[] plainTextBytes = new byte[value.Length];
                            int decryptedByteCount = 0;
                            int readByteCount;
                            // A read may return fewer bytes than asked for, so read until the stream ends.
                            while ((readByteCount = cryptoStream.Read(plainTextBytes, decryptedByteCount, plainTextBytes.Length - decryptedByteCount)) > 0)
                                decryptedByteCount += readByteCount;

                            string plainText = Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);

                            return plainText;
                        }
                    }
                }
            }


            public static string Decrypt(string value)
            {
                byte[] encodedBytes = Convert.FromBase64String(value);
                return DecryptFromBytes(encodedBytes);
            }
        }
    }
}
