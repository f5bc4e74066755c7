/*
 * Event data carrying one exception, marked scriptable so browser script can read its error
 * member; the parameterless form leaves error null.
 */
using System;
using System.Windows.Browser;

namespace PlayerOOB.Data
{
    [ScriptableType]
    public class ControlPlayerErrorEventArgs : EventArgs
    {   
        public ControlPlayerErrorEventArgs()
        {}
        public ControlPlayerErrorEventArgs(Exception anError) : this( )
        {
            error = anError;
        }
        [ScriptableMember]
        public Exception error { get; protected set; }
    }
}
