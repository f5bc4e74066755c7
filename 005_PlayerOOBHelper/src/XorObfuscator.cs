namespace PlayerOOB.Helper
{
    public class XorObfuscator : IObfuscator
    {
        #region IObfuscator Members

        public string Obfuscate(string line)
        {
            string obfuscatedLine = "";
            // An empty line stays empty instead of going through Encrypt. A null line throws.
            if (line.Length > 0)
            {
                obfuscatedLine = CryptoService.Encrypt(line);
            }
            return obfuscatedLine;
        }

        #endregion
    }
}
