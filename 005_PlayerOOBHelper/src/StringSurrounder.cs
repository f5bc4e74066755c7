/*
 * Wraps a line between fixed start and end strings. LogHelper uses it to tag each entry with a
 * timestamp.
 */
using System;

namespace PlayerOOB.Helper
{
    class StringSurrounder
    {
        public String Beggin;
        public String End;
        public StringSurrounder(String BegginFlag, String EndFlag)
        {
            this.Beggin = BegginFlag;
            this.End = EndFlag;
        }
        public String Surround(String line)
        {
            return Beggin + line + End;
        }
    }
}
