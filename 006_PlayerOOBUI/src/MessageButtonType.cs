namespace PlayerOOB.UI
{
    /// <summary>
    /// The button of ControlMessage that was pressed; None when the message has just been shown.
    /// </summary>
    public enum MessageButtonType
    {
        None,
        OK,
        Continue,
        ViewOnBrowser,
        MyDevices,
        Cancel,
        Exit,
        Yes,
        No
    }
}
