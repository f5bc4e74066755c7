/*
 * Transforms one log line before LogHelper writes it to the file.
 */
namespace PlayerOOB.Helper
{
    public interface IObfuscator
    {
        string Obfuscate(string line);
    }
}
