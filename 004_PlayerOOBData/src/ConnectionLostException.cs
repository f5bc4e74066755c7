using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using PlayerOOB.Data;

namespace PlayerOOB.Data
{
    /// <summary>
    /// Exception spcéfinant la perte de connexion.
    /// </summary>
    public class ConnectionLostException : PlayerException
    {
         /// <summary>
         /// Playback position at the moment the connection dropped; the constructor leaves it at
         /// zero until a caller sets it.
         /// </summary>
         public TimeSpan VideoTimeSpan { get; set; }
         public string GroupId { get; set; }

        /// <summary>
        /// Initialise une nouvelle instance de la classe <see cref="ConnectionLostException"/>.
        /// </summary>
        /// <param name="groupId">Id du commun auquel est rattaché la vidéo en cours</param>
         public ConnectionLostException(string groupId): base("connection_lost", "connection_lost") 
        {
            GroupId = groupId;
        }
    }
}
