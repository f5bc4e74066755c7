namespace PlayerOOB.Helper
{
    public class NoObfuscator : IObfuscator
    {
        #region IObfuscator Members

        public string Obfuscate(string line)
        {
            return line;
        }

        #endregion
    }
}
