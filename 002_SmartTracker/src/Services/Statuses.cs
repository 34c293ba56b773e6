namespace SmartTracker.Services
{
    /// <summary>
    /// Status texts of the request buffer, shown through Settings.Status and written to the log.
    /// </summary>
    public static class Statuses
    {
        public const string SentToService = "sent to service";
        public const string SentToBuffer = "sent to buffer";
        public const string DataSent = "Data sent";
        public const string PanicSent = "Panic sent";
        public const string CheckInSent = "Check-in sent";
        public const string PhotoSent = "Photo sent";
        public const string LogFileSent = "Log file sent";
        public const string SendingKeepAlive = "Sending keep alive";
        public const string SendingPeriodicReport = "Sending periodic report";
        public const string SendingPanic = "Sending panic";
        public const string SendingCheckIn = "Sending check-in";
        public const string SendingPhoto = "Sending photo";
        public const string SendingLogFile = "Sending log file";
        public const string DataNotSent = "Data not sent";
        public const string FailedToSendData = "Failed to send data";
        public const string FailedToSendPhoto = "Failed to send photo";
        public const string FailedToSendLogFile = "Failed to send log file";
        public const string NoLocationAvailable = "No location available";
    }
}
