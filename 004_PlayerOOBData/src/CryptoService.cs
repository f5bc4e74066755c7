/*
 * XOR-masks each character with a repeating key and Base64-encodes the result. Decrypt undoes the
 * Base64 and XOR steps, then Base64-decodes the unmasked text again. Both methods reload the
 * shared static key on each call.
 */
using System;
using System.Text;

namespace PlayerOOB.Data
{
    public class CryptoService
    {
        private static char[] key;
        private static string KEY_STRING = "KEY_PLACEHOLDER";

        public static string Encrypt(string message)
        {
            key = KEY_STRING.ToCharArray();

            var messageToBeEncrypted = message.ToCharArray();

            var mixed = new char[messageToBeEncrypted.Length];

            for (var i = 0; i < messageToBeEncrypted.Length; i++)
            {
                // The key index wraps with modulo, so with a 3-character key, message index 5 uses
                // key[2].
                mixed[i] = (char)(messageToBeEncrypted[i] ^ key[i % key.Length]);
            }

            return Convert.ToBase64String(Encoding.Unicode.GetBytes(mixed));
        }

        public static string Decrypt(string message)
        {
            key = KEY_STRING.ToCharArray();

            var encrypted = Convert.FromBase64String(message);

            // The bytes are read as UTF-8 here, while Encrypt writes them with Encoding.Unicode.
            var messageCoded = Encoding.UTF8.GetString(encrypted, 0, encrypted.Length);

            var encryptedMessage = messageCoded.ToCharArray();

            var decrtypted = new char[encryptedMessage.Length];

            for (var i = 0; i < encryptedMessage.Length; i++)
            {
                decrtypted[i] = (char)(encryptedMessage[i] ^ key[i % key.Length]);
            }

            var stringDecrypted = new String(decrtypted);

            // The unmasked text must itself be valid Base64, or FromBase64String throws a
            // FormatException.
            var requevert = Convert.FromBase64String(stringDecrypted);
            var passDecoded = Encoding.UTF8.GetString(requevert, 0, requevert.Length);

            return passDecoded;
        }

    }
}
