/*
 * Holds two startup flags, AlreadyRunning and UpdateAvailable; the two-argument constructor sets
 * both, while the parameterless one leaves them false.
 */
namespace PlayerOOB.UI
{
    public class ParametersUI
    {
        public ParametersUI() { }

        public ParametersUI(bool alreadyRunning, bool updateAvailable):this()
        {
            AlreadyRunning = alreadyRunning;
            UpdateAvailable = updateAvailable;
        }

        public bool AlreadyRunning { get; set; }

        public bool UpdateAvailable { get; set; }
    }
}
