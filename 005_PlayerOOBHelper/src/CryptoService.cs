/*
 * XOR-encodes text with the characters of KEY_STRING, cycling through the key, and returns the
 * result as Base64. Decrypt runs its own chain of Base64, UTF-8 and XOR steps. Both methods reload
 * the shared static key before use.
 */
using System;
using System.Text;

namespace PlayerOOB.Helper
{
    public class CryptoService
    {
        private static char[] key;
        private static String KEY_STRING = "REPLACE_WITH_LOG_OBFUSCATION_KEY";
        public static String Encrypt(String message)
        {
            key = KEY_STRING.ToCharArray();
            char[] chrMessage = message.ToCharArray();
            char[] chrResult = new char[chrMessage.Length];

            for (int i = 0; i < chrMessage.Length; i++)
            {
                // The key index wraps: with a 4-character key, message index 5 uses key[1]. An
                // empty message yields an empty Base64 string, and a null one throws at
                // ToCharArray.
                chrResult[i] = (char)(chrMessage[i] ^ key[i % key.Length]);
            }

            // Encoding.Unicode gives two bytes per char, so a 3-char message becomes 6 bytes,
            // which is 8 Base64 characters.
            return Convert.ToBase64String(Encoding.Unicode.GetBytes(chrResult));
        }

        public static String Decrypt(String message)
        {
            key = KEY_STRING.ToCharArray();
            byte[] arrayBytes = Convert.FromBase64String(message);
            String utf8_s = Encoding.UTF8.GetString(arrayBytes, 0, arrayBytes.Length);
            char[] chrMessage = utf8_s.ToCharArray();
            char[] chrResult = new char[chrMessage.Length];

            for (int i = 0; i < chrMessage.Length; i++)
            {
                chrResult[i] = (char)(chrMessage[i] ^ key[i % key.Length]);
            }

            String base64_s = new string(chrResult);
            byte[] base64_b = Convert.FromBase64String(base64_s);
            String message_s = Encoding.UTF8.GetString(base64_b, 0, base64_b.Length);
            return message_s;
        }

    }
}
