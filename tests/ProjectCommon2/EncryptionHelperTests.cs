/*
 * Round-trips text through the helper's reversible cipher, once as a string and once as bytes. It
 * checks that the ciphertext differs from the input and decrypts back unchanged, including a
 * non-ASCII character.
 */
using ProjectCommon2.Helpers;
using Xunit;

namespace ProofsAndAlgorithms.Tests.ProjectCommon2
{
    public class EncryptionHelperTests
    {
        [Fact]
        public void EncryptedTextDecryptsBack()
        {
            string secret = EncryptionHelper.SimpleButInsecure.Encrypt("contraseña 123");
            byte[] secretBytes = EncryptionHelper.SimpleButInsecure.EncryptToBytes("plain text");

            Assert.NotEqual("contraseña 123", secret);
            Assert.Equal("contraseña 123", EncryptionHelper.SimpleButInsecure.Decrypt(secret));
            Assert.Equal("plain text", EncryptionHelper.SimpleButInsecure.DecryptFromBytes(secretBytes));
        }
    }
}
