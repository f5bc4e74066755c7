using System;
using PlayerOOB.UI.Entity;

namespace PlayerOOB.UI
{
  /// <summary>
  /// Argumentos del mensaje de control.
  /// </summary>
  public class ControlMessageEventArgs : EventArgs
  {
    /// <summary>
    /// Tipo de mensaje
    /// </summary>
    public MessageType CurrentMessageType { get; set; }

    /// <summary>
    /// Tipo de botón.
    /// </summary>
    public MessageButtonType ButtonType { get; set; }

    /// <summary>
    /// Video actual.
    /// </summary>
    public Video CurrentVideo { get; set; }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="messageType"></param>
    /// <param name="buttonType"></param>
    /// <param name="video"></param>
    public ControlMessageEventArgs(MessageType messageType, MessageButtonType buttonType, Video video)
    {
      // Stores the values as given; none of them is checked.
      CurrentMessageType = messageType;
      ButtonType = buttonType;
      CurrentVideo = video;
    }
  }
}
