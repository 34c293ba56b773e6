using System;

namespace SmartTracker.Exceptions.CustomExceptions
{
    /// <summary>
    /// The session token could not be refreshed; the user must log in again.
    /// </summary>
    public class RefreshtokenException : Exception
    {
    }
}
