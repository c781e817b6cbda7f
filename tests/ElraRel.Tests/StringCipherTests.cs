namespace ElraRel.Tests
{
    using System;
    using Encrypter;
    using Xunit;

    public class StringCipherTests
    {
        private const string PassPhrase = "SESSION_PASSPHRASE_PLACEHOLDER";

        [Theory]
        [InlineData("var total = 0;\r\nfor (var i = 0; i < 3; i++) { total += i; }\nreturn total;")]
        [InlineData("")]
        public void Decrypt_GivesBackWhatEncryptStored(string text)
        {
            string stored = StringCipher.Encrypt(text, PassPhrase);

            Assert.NotEqual(text, stored);
            Assert.Equal(text, StringCipher.Decrypt(stored, PassPhrase));
        }

        [Fact]
        public void Decrypt_WithAWrongPassPhraseThrows()
        {
            string stored = StringCipher.Encrypt("notes", PassPhrase);

            // Any exception type passes; only the failure itself is checked.
            Assert.ThrowsAny<Exception>(() => StringCipher.Decrypt(stored, "another pass phrase"));
        }
    }
}
