namespace PlayerOOB.Helper
{
    public class XorObfuscator : IObfuscator
    {
        #region IObfuscator Members

        public string Obfuscate(string line)
        {
            string obufuscatedLine = "";
            // An empty line stays empty instead of going through Encrypt. A null line throws.
            if (line.Length > 0)
            {
                obufuscatedLine = CryptoService.Encrypt(line);
            }
            return obufuscatedLine;
        }

        #endregion
    }
}
