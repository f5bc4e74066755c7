/*
 * Event data for a player state change, marked scriptable so browser script can read the old and
 * new state numbers.
 */
using System;
using System.Windows.Browser;

namespace PlayerOOB.Data
{
    [ScriptableType]
    public class PlayerStateChangeEventArgs: EventArgs
    {
        /// <summary>
        /// Leaves both states at 0.
        /// </summary>
        public PlayerStateChangeEventArgs() { }

        public PlayerStateChangeEventArgs(int oldState, int newState):this()
        {
            this.oldState = oldState;
            this.newState = newState;
        }

        [ScriptableMember]
        public int oldState {get; protected set;}

        [ScriptableMember]
        public int newState { get; protected set; }
    }
}
